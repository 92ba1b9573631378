// Stand-in for the FastBloom image effect of Unity's Standard Assets (Mobile): the game only holds a field
// of this type (there is no renderer to bloom).
using UnityEngine;

public class FastBloom : MonoBehaviour
{
}
