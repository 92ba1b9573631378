/*
 * Carries CharacterControllers that stand in the elevator's trigger. Entering controllers go into
 * InList without duplicates and leaving ones are removed. Each LateUpdate moves every tracked
 * controller vertically so that its y matches the elevator's.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElevatorState : MonoBehaviour {
    private List<CharacterController> InList = new List<CharacterController>();
    private List<CharacterController> RemoveList = new List<CharacterController>();
    private void OnTriggerEnter(Collider other) {
        if (other is CharacterController && !InList.Contains(other as CharacterController)) {
            InList.Add(other as CharacterController);
        }
    }
    private void OnTriggerExit(Collider other) {
        if (other is CharacterController && InList.Contains(other as CharacterController)) {
            InList.Remove(other as CharacterController);
        }
    }

    void LateUpdate() {
        if (InList.Count > 0) {
            foreach (CharacterController controller in InList) {
                if (controller != null) {
                    // Move, rather than setting the position, keeps the controller's collision
                    // handling.
                    controller.Move(new Vector3(0, transform.position.y - controller.transform.position.y, 0));
                } else {
                    // Destroyed controllers compare equal to null in Unity; they are removed after
                    // the loop, because removing from InList while iterating it would throw.
                    RemoveList.Add(controller);
                }
            }
            if (RemoveList.Count > 0) {
                foreach (CharacterController controller in RemoveList) {
                    InList.Remove(controller);
                }
                RemoveList.Clear();
            }
        }
    }
}
