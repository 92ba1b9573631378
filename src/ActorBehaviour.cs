/*
 * Base component for an animated actor. InitStart sets trans and fills the collections that the
 * other members read, so it has to run first. It indexes the Animation's clips by a shortened
 * lowercase name, swaps each skinned material to a rim-light shader while recording its rim
 * colour, builds a blob shadow when real shadows are off, and ensures a CharacterController and an
 * AudioSource. PlayAnimation looks clips up by that short name, SetMaterialColor tints or restores
 * the recorded rim colours, and ModifyShadow keeps the blob under the actor. FindTarget scores
 * each living actor in ActorManager, using CanBeTarget and AngleWithTarget, to pick one for a
 * skill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ActorBehaviour : MonoBehaviour {
    protected const float SHADOW_ALPHA = 0.6f;

    /// <summary>
    /// Keyed by the shortened lowercase names built in InitStart, not by the full clip names.
    /// </summary>
    public Dictionary<string, AnimationState> Aniamtions {
        get {
            return animation_states;
        }
    }

    public Dictionary<string, Transform> Bones {
        get {
            return bones;
        }
    }

    public CharacterController Controller {
        get {
            return controller;
        }
    }

    public Transform Transform {
        get {
            return trans;
        }
    }

    public bool IsPlayingAnimation {
        get {
            // Unity's implicit bool check, so this is false when no Animation component is
            // attached.
            if (animation) {
                return animation.isPlaying;
            }
            return false;
        }
    }

    /// <summary>
    /// 初始化所有的动作
    /// </summary>
    protected void InitStart() {
        // Cached here; the Transform property, AngleWithTarget, FindTarget and ModifyShadow all
        // read trans, so they depend on this having run.
        trans = transform;

        if (animation) {
            foreach (AnimationState state in animation) {
                string name = state.name;
                // Finds the second underscore and cuts through it, so "a_b_Run" becomes "run";
                // with fewer than two underscores index is -1, nothing is removed and the whole
                // name is only lowercased.
                int index = name.IndexOf('_', name.IndexOf('_') + 1);
                name = name.Remove(0, index + 1).ToLower();

                // When two clips shorten to the same name, only the first one is kept.
                if (!animation_states.ContainsKey(name)) {
                    animation_states.Add(name, state);
                }
            }
            // AlwaysAnimate keeps clips advancing even while the renderers are off screen.
            animation.cullingType = AnimationCullingType.AlwaysAnimate;
        }

        // bones restarts with the root under a fixed key before Utils.EnumNode adds the hierarchy
        // below it.
        bones.Clear();
        bones.Add("不绑定", transform);
        Renderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (Renderer ren in renderers) {
            foreach (Material ma in ren.materials) {
                if (ma.name.ToLower().Contains("transparent")) {
                    ma.shader = Shader.Find("AnZhuoYi/Transparent/RimLight");
                } else {
                    ma.shader = Shader.Find("AnZhuoYi/RimLight");
                }

                // materials and colors grow together, so colors[i] holds the original rim colour
                // of materials[i]; SetMaterialColor relies on that pairing.
                materials.Add(ma);
                colors.Add(ma.GetColor("_RimColor"));
            }

            ren.receiveShadows = false;
            ren.castShadows = Config.isCastShadow;
        }


        // The blob shadow replaces real shadow casting only when casting is turned off.
        if (!Config.isCastShadow) {
            //create shadow
            shadow = (GameObject)Instantiate(Resource.GetPrefab("BlobShadow"));
            if (shadow != null) {
                shadow.name = "BlobShadow";
                shadow.transform.parent = trans;
                shadow.transform.localPosition = new Vector3(0, 0.056f, 0);
                // The blob starts visible only when dynamic shadows are off.
                shadow.SetActive(!Config.ShowDynamicShadow);
                shadowRender = shadow.GetComponent<MeshRenderer>();
                Color color = (shadowRender.material.GetColor("_TintColor"));
                color.a = SHADOW_ALPHA;
                shadowRender.material.SetColor("_TintColor", color);
            }
        }

        controller = gameObject.GetComponent<CharacterController>();
        if (!controller) {
            controller = gameObject.AddComponent<CharacterController>();
        }

        //CreateHeadCube
        headCube = new GameObject();
        headCube.name = "HeadCube";
        headCube.transform.parent = trans;
        headCube.transform.localScale = Vector3.one;
        // The empty HeadCube sits at the controller's height above the actor's root.
        headCube.transform.localPosition = new Vector3(0, controller.height, 0);


        if (!gameObject.audio) {
            gameObject.AddComponent<AudioSource>();
        }

        Utils.EnumNode(this.trans, ref bones);
        controller.Move(Vector3.up * 0.1f);
    }

    /// <summary>
    /// 播放动作
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public virtual bool PlayAnimation(string name, float time = 0, bool replay = false, float scale = 1.0f, float fade_time = 0.0f) {
        // Null or empty names fail at once.
        if (name == null || name.Length < 1) return false;
        // Repeating the current animation without replay counts as success and leaves the running
        // clip untouched.
        if (!replay && name == current_animation) {
            return true;
        }

        string action = null;
        string lowerName = name.ToLower();
        if (animation_states.ContainsKey(lowerName)) {
            action = animation_states[lowerName].clip.name;
        }

        if (action != null) {
            // speed is the inverse of scale, so scale 2 plays at half speed and scale 0.5 at
            // double speed.
            animation[action].speed = 1.0f / scale;
            // time only chooses the wrap mode: 0 plays once and any other value loops; its size is
            // not used.
            if (time == 0) {
                animation.wrapMode = WrapMode.Once;
            } else {
                animation.wrapMode = WrapMode.Loop;
            }

            if (replay) {
                animation.Rewind();
            }

            if (fade_time != 0) {
                animation.CrossFade(action, fade_time);
            } else {
                animation.Play(action);
            }
            // Stored lowercase, and the early-return check above compares against it.
            current_animation = lowerName;

            return true;
        }
        return false;
    }

    /// <summary>
    /// 寻找目标
    /// </summary>
    /// <param name="skill"></param>
    /// <param name="attack"></param>
    public void FindTarget(Skill skill, ref AttackData attack) {
        // The default goal is a point straight ahead at the skill's distance and the flag starts
        // false, so both hold when no target is found.
        attack.goalPos = trans.position + trans.forward * attack.currSkill.attack_dis;
        attack.isTargetInAttackRange = false;
        if (skill.attack_dis <= 0) return;

        // A score is the squared planar distance plus a band penalty; min starts at 400, so any
        // score above 400 is never chosen.
        float min = 400;
        float sqrDistance = 10000f;
        ActorBehaviour target = null;
        //find monster and select
        foreach (MilitaryState state in ActorManager.allActorScript.Values) {
            if (state.IsDead)
                continue;

            //target is CanBeHit
            if (!state.CanBeTarget(attack.hitType, attack.iCastId, attack.castType, attack.castCamp))
                continue;

            //distance
            Vector2 d = new Vector2(state.transform.position.x - this.gameObject.transform.position.x,
                                    state.transform.position.z - this.gameObject.transform.position.z);
            // Squared distance in the XZ plane only; height is ignored.
            float dis = d.sqrMagnitude;
            //check 
            if (dis > skill.attack_dis * skill.attack_dis * 4) {
                continue;
            }

            float value = 500f;
            float angle = AngleWithTarget(state.Transform.position);
            // Within the close angle the score is the raw squared distance; otherwise only targets
            // inside attack range count, with 100 added inside the far angle and 200 beyond it.
            // Example, attack_dis 5: a target 4 units away at a wide angle scores 216 and loses to
            // one 6 units away straight ahead, which scores 36.
            if (angle < Config.CLOSE_ATTACK_CORRECTION_ANGLE) {
                //最优
                value = dis;
            } else
                if (dis < skill.attack_dis * skill.attack_dis) {
                if (angle < Config.FAR_ATTACK_CORRECTION_ANGLE) {
                    //优
                    value = 100f + dis;
                } else {
                    //良
                    value = 200f + dis;
                }
            } else {
                //不符合规则 无视之
                continue;
            }

            // Using >= lets a later candidate with an equal score replace an earlier one.
            if (min >= value) {
                target = state;
                min = value;
                sqrDistance = dis;
            }
        }

        if (target == null) return;
        attack.targetScript = (MilitaryState)target;
        if (attack.targetScript != null) {
            attack.targetScript.SetSelected(true);
        }

        // The chosen target is in range when its squared distance is at most attack_dis squared;
        // one picked through the close-angle band may be up to twice that distance away.
        attack.isTargetInAttackRange = (sqrDistance <= skill.attack_dis * skill.attack_dis);
    }

    /// <summary>
    /// Returns the angle in degrees, 0 to 180, between the facing and the direction to goalPos,
    /// with both flattened onto the XZ plane.
    /// </summary>
    protected float AngleWithTarget(Vector3 goalPos) {
        Vector3 targetDir = goalPos - trans.position;
        Vector3 forward = trans.forward;
        forward.y = 0;
        targetDir.y = 0;
        return Vector3.Angle(forward, targetDir.normalized);
    }

    /// <summary>
    /// 是否可以被当做目标
    /// </summary>
    /// <param name="targetType">目标类型</param>
    /// <param name="actorId">攻击对象Id</param>
    /// <param name="attackType">目标类型</param>
    /// <param name="camp">目标所在派系</param>
    /// <returns></returns>
    public bool CanBeTarget(ETargetType targetType, int actorId, EActorType attackType, CampType camp) {
        //判断宠物
        if (attackType == EActorType.EPartner) {
            // Assumes this actor is a MilitaryState whenever the attacker is a partner; the cast
            // throws otherwise.
            Military military = (Military)((MilitaryState)this).GetData();
            // Partner attacks skip monsters of this particular small type.
            if (military != null && military.iBigType == EActorType.EMonster && military.iSmallType == 4) {
                return false;
            }
        }
        switch (targetType) {
            case ETargetType.EAllAndSelf:
                return true;
            // Camp is compared with the caster's camp; all other target types, including unlisted
            // ones, return true.
            case ETargetType.EEnemy:
                return (Camp != camp);
            case ETargetType.EFriendAndSelf:
                return (Camp == camp);
            default:
                return true;
        }
    }

    /// <summary>
    /// 转向
    /// </summary>
    /// <param name="position"></param>
    public void TurnTo(Vector3 position) {
        Vector3 direction = position - transform.position;
        // Zeroing y turns the actor only around the vertical axis.
        direction.y = 0;
        transform.rotation = Quaternion.LookRotation(direction);
    }

    private void OnCollisionEnter(UnityEngine.Collision clo) {
        Debuger.Log(clo.gameObject.name);
    }

    /// <summary>
    /// 播放受击动作
    /// </summary>
    /// <param name="hit"></param>
    /// <param name="bullet"></param>
    /// <returns></returns>
    public virtual void PlayHit(Hit hit, BulletHelper bullet) {
    }

    /// <summary>
    /// With reset, clr is ignored and the rim colours recorded in InitStart are written back.
    /// </summary>
    public void SetMaterialColor(Color clr, bool reset = false) {
        if (!reset) {
            for (int i = 0; i < materials.Count; i++) {
                materials[i].SetColor("_RimColor", clr);
            }
        } else {
            for (int i = 0; i < materials.Count; i++) {
                materials[i].SetColor("_RimColor", colors[i]);
            }
        }
    }

    /// <summary>
    /// 调整阴影
    /// </summary>
    public void ModifyShadow() {
        if (shadow == null) return;
        // When grounded or when the blob is hidden, the shadow gets the default offset and full
        // alpha again.
        if (controller.isGrounded || !shadow.activeSelf) {
            shadow.transform.localPosition = new Vector3(0, 0.056f, 0);
            Color color = (shadowRender.material.GetColor("_TintColor"));
            color.a = SHADOW_ALPHA;
            shadowRender.material.SetColor("_TintColor", color);
        } else {
            float x = 0;
            ray = new Ray(trans.position, -Vector3.up);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo)) {
                // x is ground height minus actor height, so it is negative while the actor is in
                // the air.
                x = hitInfo.point.y - trans.position.y;
            }
            shadow.transform.localPosition = new Vector3(0, 0.056f + x, 0);
            Color color = (shadowRender.material.GetColor("_TintColor"));
            // Alpha drops by one fifth per unit of height: 2.5 units up gives 0.6 - 0.5 = 0.1, and
            // from 3 units up the clamp holds it at 0. If the ray hits nothing, x stays 0 and the
            // shadow stays at the feet with full alpha.
            color.a = SHADOW_ALPHA - Mathf.Abs(x) / 5;
            color.a = Mathf.Clamp(color.a, 0, SHADOW_ALPHA);
            shadowRender.material.SetColor("_TintColor", color);
        }
    }

    protected Dictionary<String, Transform> bones = new Dictionary<string, Transform>();
    protected Dictionary<string, AnimationState> animation_states = new Dictionary<string, AnimationState>();
    protected CharacterController controller;
    protected List<Material> materials = new List<Material>();
    protected List<Color> colors = new List<Color>();

    /// <summary>
    /// 角色资源名字
    /// </summary>
    public string asset_name;
    public CampType Camp;
    public string current_animation;
    public List<SkillHelper> cached_skill_helper = new List<SkillHelper>();
    protected GameObject shadow;
    protected GameObject headCube;
    public Skill last_skill;
    protected StateMachine stateMachine;
    protected Transform trans;
    protected Ray ray;
    protected MeshRenderer shadowRender;
}
