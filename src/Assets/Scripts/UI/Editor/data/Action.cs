/*
 * Serializable data model for skill definitions edited in the editor. An Action carries animation
 * settings, visual, sound and shake effects, and a list of BulletSuit entries. Each BulletSuit
 * pairs a root Bullet with Emiter entries, and a Bullet may nest a further BulletSuit to fire
 * after it collides, which forms a tree. Every class has a copy constructor that rebuilds nested
 * objects recursively, so a copy can be edited without touching its source. Static dictionaries
 * map enums to display labels, static counters give default names, and Collision also holds the
 * runtime hit test against character controllers.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 视觉特效
/// </summary>
[Serializable]
public class VisualEffect
{
	/// <summary>
	/// This named constructor leaves vfx_counter unchanged, unlike the parameterless one.
	/// </summary>
	public VisualEffect (string name)
	{
		this.name = name;
	}
	
	/// <summary>
	/// Copies every field; all of them are strings and floats, so the copy shares nothing mutable
	/// with source.
	/// </summary>
	public VisualEffect (VisualEffect source)
	{
		name = source.name;
		asset = source.asset;
		start_point = source.start_point;
		valid_time = source.valid_time;
		binding = source.binding;
		scale = source.scale;
		binding_time = source.binding_time;
	}
	
	public VisualEffect ()
	{
		// The pre-increment makes the first default name end in 1. The counter is static, so it
		// keeps rising across every effect created this way, including the one each new Hit builds
		// in its field initializer.
		name = "特效" + (++vfx_counter);
	}
	
	public static int vfx_counter = 0;

	public string name;
	public string asset;
	[AssetEffects]
	public string binding = "无";
	public float binding_time = -1f;	//绑定删除时
	public float start_point;
	public float scale = 1f;
	public float valid_time = 1f;
}

/// <summary>
/// 声音效果
/// </summary>
[Serializable]
public class SoundEffect
{
	public SoundEffect ()
	{
	}
	public SoundEffect (SoundEffect source)
	{
		name = source.name;
		asset = source.asset;
		start_point = source.start_point;
		valid_time = source.valid_time;
		is_loop = source.is_loop;
	}
	
	
	public string name;
	public string asset;
	public float start_point;
	public bool is_loop;
	public float valid_time = 1f;
}

/// <summary>
/// 屏幕震动效果
/// </summary>
[Serializable]
public class ShockEffect
{
	/// <summary>
    /// Initializes a new instance of the <see cref="ShockEffect"/> class.
    /// </summary>
	public ShockEffect ()
	{
	}
	/// <summary>
    /// Initializes a new instance of the <see cref="ShockEffect"/> class.
    /// </summary>
	public ShockEffect (ShockEffect source)
	{
		name = source.name;
		start_point = source.start_point;
		valid_time = source.valid_time;
		shock_rate = source.shock_rate;
		shock_range = source.shock_range;
	}
	
	
	public string name;
	public float start_point;
	public float shock_range;
	public float valid_time = 1f;
	public float shock_rate = 1f;
}


/// <summary>
/// 子弹组件: 每个动作可以有多组子弹组件，
/// 每组子弹组件拥有一个基础子弹，和N组子子弹发射器，
/// 该子弹被各个发射器发射出后，如果有子弹继续发射需求
/// 则每个发射器各自attach一个子弹组件作为他们的子弹
/// 因此，可以理解为N个bulletsuit衍生出 N+1^n个子弹
/// </summary>
[Serializable]
public class BulletSuit
{
	//根弹， 能发射子弹的发射器，bullet可以为null
	public Bullet bullet;
	public List<Emiter> emiters = new List<Emiter>();

	public BulletSuit ()
	{
		// Creating a suit also creates a Bullet, which advances Bullet.bullet_count.
		bullet = new Bullet();
	}
	/// <summary>
	/// Emiters are copied one by one. bullet stays null when source had none, unlike the
	/// parameterless constructor, which always creates one.
	/// </summary>
	public BulletSuit (BulletSuit source)
	{
		for(int i=0;i<source.emiters.Count;i++){
			Emiter emiter = new Emiter(source.emiters[i]);
			emiters.Add(emiter);
		}
		
		if(source.bullet!=null){
			bullet = new Bullet(source.bullet);
		}
	}
}

//技能以动作为导向，每个动作由若干个特效
[Serializable]
public class Action
{
	/// <summary>
	/// The forward and reverse tables must list the same pairs so that a label picked in the editor
	/// maps back to the same mode; the same holds for the PathType, CollisionShape and HitAnim
	/// pairs.
	/// </summary>
	public static Dictionary<ActionTriggerMode, string> ActTrigerModeDic = new Dictionary<ActionTriggerMode, string>(){
		{ActionTriggerMode.Auto, "自动"},
		{ActionTriggerMode.Click, "再次点击"},
	};
	public static Dictionary<string, ActionTriggerMode> ActTrigerModeMap = new Dictionary<string, ActionTriggerMode>(){
		{"自动", ActionTriggerMode.Auto},
		{"再次点击", ActionTriggerMode.Click},
	};
	
	public static int action_counter = 0;
	
	public string name;
	public string animation = string.Empty;
	public float animation_count = 1;
	public float animation_scale = 1f;
	public float time; //单次动作的表现时间
	public bool can_move;
	public bool can_rot;
	public float move_speed = 5;
	public float interrupt = -1; //-1为动作结束时允许被打断，否则是参数时间点进入时继续技能后续动作的衔接期
	public List<VisualEffect> vfx = new List<VisualEffect>();
	public SoundEffect sfx = new SoundEffect();
	public ShockEffect shock = new ShockEffect();
	public List<BulletSuit> bullet_suits = new List<BulletSuit>();
	
	//添加动作触发方式
	public ActionTriggerMode triger_mode;
	public float click_valid_time;
	
    //可以转动角度设置
    public bool can_turn;

	//大段技能控制
	public bool can_skip;

	//可以在动作的开始与结束时增加相对于镜头的偏移
	public float offset_s;
	public float offset_e;
	public Vector3 offset;

	//增加动作附加功能
	//可以选择效果参数
	public string function;

	#region property {
	/// <summary>
	/// This write-only shortcut targets the first suit and creates one when the list is empty. For
	/// example, on a fresh Action, setting emiters adds one suit with its default Bullet and
	/// replaces that suit's emiter list.
	/// </summary>
	public List<Emiter> emiters{
		set{
			if(bullet_suits.Count<1){
				bullet_suits.Add(new BulletSuit());
			}
			bullet_suits[0].emiters = value;
		}
	}
	/// <summary>
	/// Follows the same first-suit rule as emiters; value replaces the default Bullet that comes
	/// with a newly created suit.
	/// </summary>
	public Bullet bullet {
		set{
			if(bullet_suits.Count<1){
				bullet_suits.Add(new BulletSuit());
			}
			bullet_suits[0].bullet = value;
		}
	}
	#endregion
	
	public Action ()
	{
		name = "动作" + (++action_counter);
	}
	/// <summary>
	/// This constructor leaves action_counter unchanged.
	/// </summary>
	public Action (string name)
	{
		this.name = name;
	}
	
	/// <summary>
	/// Nested effects and bullet suits are rebuilt through their own copy constructors, so editing
	/// the copy's effects or bullets leaves source untouched. offset is a Vector3 struct and is
	/// copied by value.
	/// </summary>
	public Action (Action source)
	{
		name = source.name;
		animation = source.animation;
		animation_count = source.animation_count;
		animation_scale = source.animation_scale;
		
		time = source.time;
		can_move = source.can_move;
		can_rot = source.can_rot;
		move_speed = source.move_speed;
		
		interrupt = source.interrupt;
		
		triger_mode = source.triger_mode;
		click_valid_time = source.click_valid_time;
		can_turn = source.can_turn;
		can_skip = source.can_skip;

    	for(int i=0;i<source.vfx.Count;i++){
			vfx.Add(new VisualEffect(source.vfx[i]));
		}
		
		sfx = new SoundEffect(source.sfx);
		shock = new ShockEffect(source.shock);
		
		//可以在动作的开始与结束时增加相对于镜头的偏移
		offset_s = source.offset_s;
		offset_e = source.offset_e;
		offset = source.offset;
		
		//增加动作附加功能
		function = source.function;
		
		bullet_suits.Clear();
		for(int i=0;i<source.bullet_suits.Count;i++){
			bullet_suits.Add(new BulletSuit(source.bullet_suits[i]));
		}
		
		
		hide_bone = source.hide_bone;
		hide_bone_start = source.hide_bone_start;
		hide_bone_time = source.hide_bone_time;
		

	}

	//隐藏骨骼控制
	public string hide_bone = "无";
	public float hide_bone_start = 0;
	public float hide_bone_time = 0;
}

/// <summary>
/// 特效发射器
/// </summary>
[Serializable]
public class Emiter
{
	public static int emiter_count = 0;
	
	/// <summary>
	/// These are display labels for the editor; unlike the Action, BulletPath, Collision and Hit
	/// tables, there is no reverse map here.
	/// </summary>
	public static Dictionary<EmitOriginRule, string> EmiterRule = new Dictionary<EmitOriginRule, string>()
	{
		{ EmitOriginRule.BaseOnSelf_Follow, "基于玩家自身(跟随)" },
		{ EmitOriginRule.BaseOnSelf_Static, "基于玩家自身(静止)" },
		{ EmitOriginRule.BaseOnTarget, "基于校准目标" },
		{ EmitOriginRule.BaseOnPoint, "基于相对坐标" },
	};
	
	public static Dictionary<EmitShape, string> EmiterShape = new Dictionary<EmitShape, string>()
	{
		{ EmitShape.Square, "方形"},
		{ EmitShape.Circular, "圆形/环形"},
	};
	
	public static Dictionary<EmitMode, string> EmiterMode = new Dictionary<EmitMode, string>()
	{
		{ EmitMode.Random, "随机"},
		{ EmitMode.Spread, "扩散"},
	};
	
	#region members {
	//发射
	public string name;
	public float emit_time;
	public EmitOriginRule origin_rule;
	[AssetEffects]
	public string emiter_binding;	//等于"无"时，则为pos的基于原点
	public Vector3 emiter_offset;
	public Vector3 emiter_rot;
	public Vector3 emit_dir = Vector3.forward; //这个相对Emiter_Offset定义
	public int emit_count = 1;
	public float emit_interval = 1;
	public EmitShape shape; //挂载Emiter_binding下方向为z轴正方向
	public float width 			= 1f; //emitshape.square;抛物线时，Width等效水平速度
	public float length 		= 1f; //emitshape.square
	public float start_radius 	= 1f; //emitshape.circular
	public float end_radius 	= 2f; //emitshape.cicular
	public float fan_angle 		= 30; //emitshape.circular,mode.random下所有发射的炮弹均匀分布在扇形范围
	public EmitMode mode = EmitMode.Spread; //随机还是扩散
	#endregion;
	
	public Emiter ()
	{
		name = "发射器" + (++emiter_count);
	}
	
	/// <summary>
	/// Copies every field; all of them are enums, numbers, strings or Vector3 structs, so nothing
	/// is shared with souce.
	/// </summary>
	public Emiter (Emiter souce)
	{
		name 		= souce.name;
		emit_time 	= souce.emit_time;
		origin_rule = souce.origin_rule;
		emiter_binding = souce.emiter_binding;
		emiter_offset = souce.emiter_offset;
		emiter_rot = souce.emiter_rot;
		emit_dir 	= souce.emit_dir;
		emit_count 	= souce.emit_count;
		emit_interval = souce.emit_interval;
		
		shape = souce.shape;
		width 		= souce.width;
		length 		= souce.length;
		start_radius= souce.start_radius;
		end_radius 	= souce.end_radius;
		fan_angle 	= souce.fan_angle;
		mode 		= souce.mode;
	}
}

/// <summary>
/// 子弹
/// </summary>
[Serializable]
public class Bullet
{
	public static Dictionary<BulletTarget, string> TargetDic = new Dictionary<BulletTarget, string>()
	{
		{ BulletTarget.Self, "玩家自身" }, 
		{ BulletTarget.Team, "队友" },
		{ BulletTarget.Enemy, "敌人" },
	};

	public static int bullet_count = 0; // 用来计数
	public string name;
	
	public BulletTarget target = BulletTarget.Enemy;  //子弹可以对谁起作用
	public float valid_time = 1f;	//子弹专属特效时间
	public BulletSuit extra_bullet_suit;	//子弹触及碰撞点后额外的子弹发射集
	
	public VisualEffect warn_effect = new VisualEffect("预警特效");
	public VisualEffect visual_effect = new VisualEffect("子弹特效");
	
	public SoundEffect sound = new SoundEffect();
	public ShockEffect shock = new ShockEffect();
	public Collision collision = new Collision();
	public BulletPath path = new BulletPath();
	
	//子弹击中角色后对被击者产生的打击效果
	public Hit hit = new Hit();
	public Hit parried = new Hit();
	
	//自定义脚本功能
	public string function;

	/// <summary>
	/// These setter-only aliases forward flat values into the nested effect objects, and they
	/// cannot be read back.
	/// </summary>
	public string warn_vfx{
		set{
			warn_effect.asset = value;
		}
	}
	/// <summary>
	/// Sets the warning duration and delays the main effect to start at the same moment. For
	/// example, warn_time 0.5 gives warn_effect.valid_time 0.5 and visual_effect.start_point 0.5,
	/// so the bullet effect begins as the warning ends.
	/// </summary>
	public float warn_time{
		set{
			warn_effect.valid_time = value;
			visual_effect.start_point = value;
		}
	}
	
	public string asset{
		set{
			visual_effect.asset = value;
		}
	}
	
	public float vfx_time{
		set{
			visual_effect.valid_time = value;
		}
	}
	
	/// <summary>
	/// Creates extra_bullet_suit on demand; a newly created suit already contains a default Bullet
	/// until extra_bullet is also set.
	/// </summary>
	public List<Emiter> extra_emiters{
		set{
			if(extra_bullet_suit == null)
				extra_bullet_suit = new BulletSuit();
			extra_bullet_suit.emiters = value;
		}
	}
	
	public Bullet extra_bullet{
		set{
			if(extra_bullet_suit == null)
				extra_bullet_suit = new BulletSuit();
			extra_bullet_suit.bullet = value;
		}
	}
	
	/// <summary>
	/// Both effects are bound to the bullet by default; their named constructors leave vfx_counter
	/// unchanged.
	/// </summary>
	public Bullet ()
	{
		name = "子弹" + (++bullet_count);
		warn_effect.binding = "绑定子弹";
		visual_effect.binding = "绑定子弹";

	}
	
	/// <summary>
	/// Each level is copied through the BulletSuit and Bullet copy constructors, which gives an
	/// independent tree. The recursion ends at a bullet whose extra_bullet_suit is null.
	/// </summary>
	public Bullet (Bullet source)
	{
		target = source.target;
		name = source.name;
		
		valid_time = source.valid_time;
		warn_effect = new VisualEffect(source.warn_effect);
		visual_effect = new VisualEffect(source.visual_effect);
		sound = new SoundEffect(source.sound);
		shock = new ShockEffect(source.shock);
		collision = new Collision(source.collision);
		path = new BulletPath(source.path);
		hit = new Hit(source.hit);
		parried = new Hit(source.parried);
		
		if(source.extra_bullet_suit != null)
			extra_bullet_suit = new BulletSuit(source.extra_bullet_suit);
		function = source.function;
	}
}
    
/// <summary>
/// 子弹路径
/// </summary>
[Serializable]
public class BulletPath
{
	public static Dictionary<PathType, string> PathTypeDIC = new Dictionary<PathType, string>()
	{
		{ PathType.MasterBased, "跟随发射者"},
		{ PathType.Static, 		"静止"},
		{ PathType.Line, 		"直线/抛物线"},
		{ PathType.AutoTrack, 	"自动追踪目标"},
	};
	
	public static Dictionary<string, PathType> PathTypeMap = new Dictionary<string, PathType>()
	{
		{ "跟随发射者", PathType.MasterBased},
		{ "静止", 		PathType.Static},
		{ "直线/抛物线", PathType.Line},
		{ "自动追踪目标",PathType.AutoTrack},
	};
	
	public PathType type;
	public float speed;
	public Vector3 dir;
	public List<Vector3> postions = new List<Vector3>();
	public float turn_speed;
	public float height;
	
	public BulletPath ()
	{
		
	}
	
	public BulletPath (BulletPath source)
	{
		type = source.type;
		speed = source.speed;
		dir = source.dir;
		// Vector3 is a struct, so the copied list holds independent values.
		postions.AddRange(source.postions.ToArray());
		turn_speed = source.turn_speed;
		height = source.height;
	}
}

/// <summary>
/// 碰撞目标检测
/// </summary>
[Serializable]
public class Collision
{
	public static Dictionary<CollisionShape, string> CollisionShapeDic = new Dictionary<CollisionShape, string>()
	{
		{ CollisionShape.Sphere,	"球形"},  //半径取子弹大小
		{ CollisionShape.Square,	"方形"},
		{ CollisionShape.Circular, "圆形/环形"}, //考虑环形
		{ CollisionShape.Fan, 	"扇形"},
	};
	public static Dictionary<string, CollisionShape> CollisionShapeMap = new Dictionary<string, CollisionShape>()
	{
		{"球形", 			CollisionShape.Sphere},
		{"方形", 			CollisionShape.Square},
		{"圆形/环形", CollisionShape.Circular},
		{"扇形", 			CollisionShape.Fan},
	};
	
	public CollisionShape collide_shape = CollisionShape.Circular;
	public float start_time;
	public float width 			= 1f; //emitshape.square;抛物线时，Width等效水平速度
	public float length 		= 1f; //emitshape.square
	public float start_radius 	= 1f; //emitshape.circular
	public float end_radius 	= 2f; //emitshape.cicular
	public float fan_angle 		= 30; //emitshape.circular,mode.random下所有发射的炮弹均匀分布在扇形范围
	public float radius 		= 1f; //球形范围
	public int max_detecte_count = 1; //施加碰撞上限
	public float detecte_interval;	//检测间隔时间
	public int max_collide_count = -1; // 可造成伤害的碰撞数量上限
	
	public Collision ()
	{
	}
	public Collision (Collision source)
	{
		collide_shape = source.collide_shape;
		start_time = source.start_time;
		width = source.width;
		length = source.length;
		start_radius = source.start_radius;
		end_radius = source.end_radius;
		fan_angle = source.fan_angle;
		radius = source.radius;
		
		max_detecte_count = source.max_detecte_count;
		detecte_interval = source.detecte_interval;
		max_collide_count = source.max_collide_count;
	}
	
	/// <summary>
	/// Tests whether the target's body overlaps the shape carried by attacher. It returns false
	/// when attacher or target is missing or the target is inactive. target_size is the controller
	/// radius scaled by the larger of the x and z lossy scales, so every shape is widened by the
	/// target's footprint instead of testing a single point.
	/// </summary>
	public static bool Detect(Transform attacher, Collision collision, CharacterController target){

		if(!attacher || !target || !target.gameObject.activeSelf)
			return false;

		//目标xz轴向的最大尺度放缩
		float target_size = target.radius * Mathf.Max(target.transform.lossyScale.x, target.transform.lossyScale.z);
		switch(collision.collide_shape){
			case CollisionShape.Sphere :
				// Compares squared 3D distance with (radius + target_size)²; for example, radius 1
				// and target_size 0.5 hit any target centre within 1.5 units.
				if((target.transform.position - attacher.position).sqrMagnitude > 
					(collision.radius + target_size) * (collision.radius + target_size))
					return false;
				
				return true;
			case CollisionShape.Square :
				// Moves the target into the attacher's local frame. The box is centred on the
				// attacher, with width along local x and length along local z, and each
				// half-extent is widened by target_size; height is not tested.
				Vector3 rel_pos = Quaternion.Inverse(attacher.rotation) * (target.transform.position - attacher.position);
				if(Mathf.Abs(rel_pos.x) > (target_size + collision.width * 0.5f) || 
				   Mathf.Abs(rel_pos.z) > (collision.length * 0.5f + target_size))
					return false;
				
				return true;
			case CollisionShape.Circular :
				// Tests a ring on the xz plane. k1 * |k1| keeps the sign, so when start_radius -
				// target_size is negative the inner bound is negative and never rejects. For
				// example, start 1, end 2 and target_size 0.5 require a squared distance between
				// 0.25 and 6.25, that is 0.5 to 2.5 units.
				Vector2 relPos = new Vector2(target.transform.position.x - attacher.position.x, target.transform.position.z - attacher.position.z);
				float sqrDistant = relPos.sqrMagnitude;
				float k1 = collision.start_radius - target_size;
				float k2 = collision.end_radius + target_size;
				
				if(sqrDistant > (k2 * Mathf.Abs(k2)) || sqrDistant < (k1 * Mathf.Abs(k1)))
					return false;
				
				return true;
			case CollisionShape.Fan :
				//斜射线扇形检测
				Vector2 posView = new Vector2(attacher.position.x, attacher.position.z);
				Vector2 pos = new Vector2(target.transform.position.x, target.transform.position.z);
				relPos = pos - posView;
				sqrDistant = relPos.sqrMagnitude;
				k1 = collision.start_radius - target_size;
				k2 = collision.end_radius + target_size;
				
				if(sqrDistant > (k2 * Mathf.Abs(k2)) || sqrDistant < (k1 * Mathf.Abs(k1)))
					return false;
				
				// Inside the ring, a target whose centre lies within half the fan angle of the
				// attacher's forward direction is hit. Otherwise both edge rays are tested against
				// the target's circle, so a body straddling an edge still counts; for example,
				// fan_angle 60 accepts centres within 30 degrees.
				float curAngle = collision.fan_angle * 0.5f;
				Vector2 face = new Vector2(attacher.forward.x, attacher.forward.z);
				if(Vector2.Angle(face, relPos) < curAngle)
					return true;
				
				//右边
				float rote = 0.0174532924f * curAngle;
				float sinv = Mathf.Sin(-rote);
				float cosv = Mathf.Cos(-rote);
				
				Vector2 dir = new Vector2(cosv*face.x-sinv*face.y, cosv*face.y+sinv*face.x);
				
				Vector2 posAttach = new Vector2(attacher.position.x, attacher.position.z);
				Vector2 posR = posAttach + dir * collision.radius;
				
				if(IsCircleIntersectLineSeg(pos, target_size, posAttach, posR))
					return true;
				
				//左边
				sinv = Mathf.Sin(rote);
				cosv = Mathf.Cos(rote);
				dir = new Vector2(cosv*face.x-sinv*face.y, cosv*face.y+sinv*face.x);
				
				Vector2 posAttachL = new Vector2(attacher.position.x, attacher.position.z);
				Vector2 posL = posAttachL + dir * collision.radius;
				if(IsCircleIntersectLineSeg(pos, target_size, posAttachL, posL))
					return true;
				
				return false;

			default:
				return false;
		}
	}

	/// <summary>
	/// Normalizes the segment, projects the circle centre onto it, clamps the projection to the
	/// endpoints and compares the squared distance with radius². For example, a circle at (1,1)
	/// with radius 1 against segment (0,0)-(2,0) has dot 1 inside [0,2], closest point (1,0) and
	/// distance² 1 ≤ 1, so it intersects.
	/// </summary>
	public static bool IsCircleIntersectLineSeg(Vector2 cicyle_pos, float radius, Vector2 line_s, Vector2 line_e)
	{
		float ax = cicyle_pos.x - line_s.x;
		float ay = cicyle_pos.y - line_s.y;
		
		float bx = line_e.x - line_s.x;
		float by = line_e.y - line_s.y;
		
		float m = Mathf.Sqrt(bx * bx + by * by);
		bx /= m;
		by /= m;
		
		float dot = ax * bx + ay * by;
		float tx = 0;
		float ty = 0;
		
		if (dot <= 0)
		{
			tx = line_s.x;
			ty = line_s.y;
		}
		else if (dot >= m)
		{
			tx = line_e.x;
			ty = line_e.y;
		}
		else
		{
			tx = line_s.x + bx * dot;
			ty = line_s.y + by * dot;
		}
		
		return ((cicyle_pos.x - tx) * (cicyle_pos.x - tx) + (cicyle_pos.y - ty) * (cicyle_pos.y - ty)) <= (radius*radius);
	}
}
    
/// <summary>
/// 动作施加效果类
/// </summary>
[Serializable]
public class Hit
{
	public static Dictionary<HitAnim, string> HitAnimDic = new Dictionary<HitAnim, string>()
	{
		{ HitAnim.None, "无" },
		{ HitAnim.Fly, 	"击飞/倒地" },
		{ HitAnim.Stiff,"受击/硬直" },
		{ HitAnim.Anim, "自选动作" },
	};
	public static Dictionary<string, HitAnim> HitAnimMap = new Dictionary<string, HitAnim>()
	{
		{ "无", 		HitAnim.None },
		{ "击飞/倒地",	HitAnim.Fly },
		{ "受击/硬直",	HitAnim.Stiff },
		{ "自选动作",	HitAnim.Anim },
	};
	
	public HitAnim anim; //目标受击效果
	public float offset_s;
	public float offset_e = 1;
	public Vector3 offset = Vector3.zero;
	public float anim_scale = 1; // 动作速率
	public string animation = string.Empty; //动作参数
	public VisualEffect visual_effect = new VisualEffect();
	public ShockEffect shock_effect = new ShockEffect();
	public SoundEffect sound_effect = new SoundEffect();
	public Color hit_color = new Color(1, 1, 0.8f, 0.9f);
	
	public Hit ()
	{
	}
	/// <summary>
	/// Rebuilds the three effects through their copy constructors; offset and hit_color are structs
	/// and are copied by value.
	/// </summary>
	public Hit (Hit source)
	{
		anim = source.anim;
		anim_scale = source.anim_scale;
		visual_effect = new VisualEffect(source.visual_effect);
		shock_effect = new ShockEffect(source.shock_effect);
		sound_effect = new SoundEffect(source.sound_effect);
		offset_s = source.offset_s;
		offset_e = source.offset_e;
		offset = source.offset;
		hit_color = source.hit_color;
		animation = source.animation;
	}
}
