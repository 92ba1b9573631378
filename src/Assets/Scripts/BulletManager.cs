/*
 * Fires projectile patterns and moves each projectile until it expires. TriggerEmiter records an
 * EmiterHelper in emit_list. LateUpdate releases its bullets through EmitBullet once the emitter's
 * delay has passed, either one per interval or all at once. Each spawned bullet becomes a
 * BulletHelper in bullet_list, owning its own GameObject. Every frame, UpdateBulletPath moves each
 * live bullet and UpdateBulletCollision applies hits to actors. Expired bullets stay in the list
 * until their longest effect ends, and then their GameObject is destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Per-trigger emission state, built by TriggerEmiter; EmitBullet advances leave_bullet_count,
/// next_offset, next_angle and last_emit_time on every bullet it spawns.
/// </summary>
public class EmiterHelper
{
	public float born_time;
	public Emiter emiter;
	public Bullet bullet;
	public ActorBehaviour master;
	/// <summary>
	/// Starts at emiter.emit_count and drops by one per spawned bullet; LateUpdate removes the
	/// emitter once it falls below 1.
	/// </summary>
	public int leave_bullet_count;
	public float last_emit_time;
	public Transform base_node = null;
	/// <summary>
	/// In radians, measured from the emit axis; the Spread fan layout overwrites it for each
	/// bullet.
	/// </summary>
	public float next_angle;
	/// <summary>
	/// Snapshot of the base transform taken at trigger time; the Static and BaseOnTarget origin
	/// rules spawn every bullet relative to this snapshot even if the base moves later.
	/// </summary>
	public Vector3 init_base_pos = Vector3.zero;
	public Vector3 init_base_scale = Vector3.one;
	public Quaternion init_base_rot = Quaternion.identity;
	public Vector3 last_base_pos = Vector3.zero;
	public Vector3 last_base_scale = Vector3.one;
	public Quaternion last_base_rot = Quaternion.identity;
	public Vector3 next_offset = Vector3.zero;
	public Transform target = null;
	public Vector3 target_pos;
    public BulletEffect bulletEffect;
}

/// <summary>
/// Per-actor overlap state for one bullet in continuous detection, so a hit fires once on entry
/// rather than every frame the volumes overlap.
/// </summary>
public class CollisionStatus
{
	public bool is_in = false;
	public int count = 0;
}

/// <summary>
/// State of one live bullet; its entity GameObject is created in EmitBullet and destroyed by
/// LateUpdate after the bullet's lingering time.
/// </summary>
public class BulletHelper
{
	public Emiter emiter = null;
	public Bullet bullet = null;
	public ActorBehaviour master = null;
	public Transform base_node = null;
	public GameObject entity = null;
	public Vector3 born_pos;
	public Quaternion born_rot;
	public Vector3 init_base_pos = Vector3.zero;
	public Vector3 init_base_scale = Vector3.one;
	public Quaternion init_base_rot = Quaternion.identity;
	/// <summary>
	/// Local offset and rotation relative to the base node, reused each frame by the MasterBased
	/// path to keep the bullet attached.
	/// </summary>
	public Vector3 pos_on_actor = Vector3.zero;
	public Quaternion rot_on_actor = Quaternion.identity;
	public float born_time;
	public float last_collide_time;
	/// <summary>
	/// Starts at collision.max_detecte_count; interval detection spends one per sweep, continuous
	/// detection spends one per new hit.
	/// </summary>
	public int leave_count;
	public Transform target = null;
	public Vector3 target_pos;
	/// <summary>
	/// Keyed by actor; an entry is created for every actor the bullet scans, including ones its
	/// target filter skips.
	/// </summary>
	public Dictionary<ActorBehaviour, CollisionStatus> collided_units = new Dictionary<ActorBehaviour, CollisionStatus>();
	public List<EmiterHelper> child_emiters = new List<EmiterHelper>();
	public QuadBez move_curve = null;
	/// <summary>
	/// Seconds to travel the curved Line path, computed as straight distance divided by path speed.
	/// </summary>
	public float fly_time;
    public BulletEffect bulletEffect;
}

public class BulletManager : MonoBehaviour 
{
	/// <summary>
	/// Assigned in the constructor, so Instance stays null until Unity has created the component.
	/// </summary>
	static BulletManager instance = null;
	public static BulletManager Instance
	{
		get 
		{
			return instance;
		}
	}
	
	/// <summary>
	/// LinkedLists allow removal of the current node while LateUpdate walks forward.
	/// </summary>
	LinkedList<EmiterHelper> emit_list = new LinkedList<EmiterHelper>();
	LinkedList<BulletHelper> bullet_list = new LinkedList<BulletHelper>();
	
	public BulletManager()
	{
		instance = this;
	}
	
	/// <summary>
	/// Builds an emitter for master and queues it; the bullets are spawned later by LateUpdate, not
	/// here. Either the target or target_pos supplies the aim point.
	/// </summary>
	public EmiterHelper TriggerEmiter(ActorBehaviour master, BulletEffect effect, Emiter emiter, Bullet bullet, ActorBehaviour target = null, Vector3 target_pos = default(Vector3))
	{
		EmiterHelper helper = new EmiterHelper();
		helper.born_time = Time.time;
		helper.emiter = emiter;
		helper.bullet = bullet;
		helper.master = master;
        helper.bulletEffect = effect;
		// The Self origin rules anchor on the caster; any other rule anchors on the target, or on
		// no node at all when target is null.
		if(emiter.origin_rule == EmitOriginRule.BaseOnSelf_Follow || emiter.origin_rule == EmitOriginRule.BaseOnSelf_Static)
			helper.base_node = master.transform;
		else if(target != null)
			helper.base_node = target.transform;
		
		if(helper.base_node)
		{
			helper.init_base_pos = helper.base_node.position;
			helper.init_base_scale = helper.base_node.lossyScale;
			helper.init_base_rot = helper.base_node.rotation;
		}
		else
		{
			// Without a base node, the origin is the raw target_pos with unit scale and no
			// rotation.
			helper.init_base_pos = target_pos;
			helper.init_base_scale = Vector3.one;
			helper.init_base_rot = Quaternion.identity;
		}
		
		helper.leave_bullet_count = emiter.emit_count;
		helper.next_angle = -helper.emiter.fan_angle * 0.5f * Mathf.Deg2Rad;
		
		if(target)
		{
			// Aims at the first spine bone found among these names, checked in order, and falls
			// back to the actor's root transform.
			if(target.Bones.ContainsKey("Bip001 Spine1"))
				helper.target = target.Bones["Bip001 Spine1"];
			else if(target.Bones.ContainsKey("Bip001 Spine"))
				helper.target = target.Bones["Bip001 Spine"];
			else if(target.Bones.ContainsKey("Bip01 Spine1"))
				helper.target = target.Bones["Bip01 Spine1"];
			else if(target.Bones.ContainsKey("Bip01 Spine"))
				helper.target = target.Bones["Bip01 Spine"];
			else
				helper.target = target.transform;
			// Even when a bone is tracked, target_pos comes from the root position.
			helper.target_pos = target.transform.position;
		}
		else
		{
			RaycastHit hit;
			// Picks the higher of the ground point and the caster, each raised by path.height.
			// Example: height 2, target_pos.y 0, caster y 5 gives yStart 7.
			float yStart = (bullet.path.height+target_pos.y) > bullet.path.height+master.transform.position.y? (bullet.path.height + target_pos.y) : bullet.path.height + master.transform.position.y;

			// Casts straight down from that height, ignoring the dynamic layers, to snap the aim
			// point to the surface below. If nothing is hit, target_pos keeps its default of zero.
			if(Physics.Raycast(new Vector3(target_pos.x, yStart, target_pos.z), -Vector3.up, out hit, 100000f, ~Layers.LAYER_MASK_DYNAMIC))
			{
				helper.target_pos = hit.point;
			}
		}
		
		emit_list.AddLast(helper);
		return helper;
	}
	
	/// <summary>
	/// Spawns one bullet from the emitter: it picks the next offset by emit mode, converts it to a
	/// world pose by origin rule, creates the entity and its effects, and appends it to
	/// bullet_list.
	/// </summary>
	void EmitBullet(EmiterHelper emiter_helper)
	{
		// A destroyed caster zeroes the remaining count, so LateUpdate drops the emitter this
		// frame.
		if(emiter_helper.master == null)
		{
			emiter_helper.leave_bullet_count = 0;
			return;
		}
		
		BulletHelper helper = new BulletHelper();
		helper.emiter = emiter_helper.emiter;
		helper.bullet = emiter_helper.bullet;
		helper.master = emiter_helper.master;
		helper.base_node = emiter_helper.base_node;
        helper.bulletEffect = emiter_helper.bulletEffect;
		if(helper.base_node)
		{
			helper.init_base_pos = helper.base_node.position;
			helper.init_base_scale = helper.base_node.lossyScale;
			helper.init_base_rot = helper.base_node.rotation;
		}
		else
		{
			helper.init_base_pos = emiter_helper.last_base_pos;
			helper.init_base_scale = emiter_helper.last_base_scale;
			helper.init_base_rot = emiter_helper.last_base_rot;
		}
		
		// Reads emiter_helper.leave_bullet_count before the decrement at the end, so order is 0
		// for the first bullet.
		helper.leave_count = helper.bullet.collision.max_detecte_count;
		
		switch(emiter_helper.emiter.mode)
		{
		case EmitMode.Spread:
			if(emiter_helper.emiter.emit_count < 2)
				emiter_helper.next_offset = Vector3.zero;
			else
			{
				if(emiter_helper.emiter.shape == EmitShape.Cube)
				{
					// The offsets are spaced evenly along z from 0 to length. Example: length 10
					// and emit_count 3 give z = 0, 5, 10.
					float order = emiter_helper.emiter.emit_count - emiter_helper.leave_bullet_count;
					emiter_helper.next_offset.z = emiter_helper.emiter.length / (emiter_helper.emiter.emit_count - 1) * order;
				} 
				else
				{
					float order = emiter_helper.emiter.emit_count - emiter_helper.leave_bullet_count;
					// Spreads the angles evenly across the fan, centred on the axis. Example:
					// fan_angle 90 and emit_count 3 give -45°, 0° and 45°, placed at the mean of
					// the start and end radii.
					emiter_helper.next_angle = (emiter_helper.emiter.fan_angle / (emiter_helper.emiter.emit_count - 1) * Mathf.Deg2Rad) * order - emiter_helper.emiter.fan_angle * 0.5f * Mathf.Deg2Rad;
					float ave_radius = emiter_helper.emiter.start_radius + (emiter_helper.emiter.end_radius - emiter_helper.emiter.start_radius) * 0.5f;
					emiter_helper.next_offset.x = Mathf.Sin(emiter_helper.next_angle) * ave_radius;
					emiter_helper.next_offset.z = Mathf.Cos(emiter_helper.next_angle) * ave_radius;
				}
 			}
			break;
		case EmitMode.Random:
			if(emiter_helper.emiter.shape == EmitShape.Cube)
			{
				// Uniform within a box of the given width, centred on x, and running forward along
				// z from 0 to length.
				float hw = emiter_helper.emiter.width * 0.5f;
				emiter_helper.next_offset.x = UnityEngine.Random.Range(-hw, hw);
				emiter_helper.next_offset.z = UnityEngine.Random.Range(0, emiter_helper.emiter.length);
			}
			else
			{
				// A random angle and a radius within the start–end band give a position in a ring
				// around the origin.
				float angle = UnityEngine.Random.Range(0f, Mathf.PI * 2f);
				float radius = UnityEngine.Random.Range(emiter_helper.emiter.start_radius, emiter_helper.emiter.end_radius);
				emiter_helper.next_offset.x = Mathf.Sin(angle) * radius;
				emiter_helper.next_offset.z = Mathf.Cos(angle) * radius;
			}
			break;
		}
		
		switch(emiter_helper.emiter.origin_rule)
		{
			
		case EmitOriginRule.BaseOnSelf_Follow:
			// The emitter's own rotation turns the local offset and the emit direction, and then
			// the live base node places them in the world.
			helper.pos_on_actor = Quaternion.Euler(emiter_helper.emiter.emiter_rot) * emiter_helper.next_offset + emiter_helper.emiter.emiter_offset;
			helper.rot_on_actor = Quaternion.Euler(emiter_helper.emiter.emiter_rot) * Quaternion.LookRotation(emiter_helper.emiter.emit_dir.normalized);
			if(helper.base_node)
			{
				helper.born_pos = helper.base_node.TransformPoint(helper.pos_on_actor);
				helper.born_rot = helper.base_node.rotation * helper.rot_on_actor;
			}
			else
			{
				// Without a base node, the last recorded base pose is used. The scale is applied
				// per world axis after rotation, unlike TransformPoint.
				Vector3 offset = emiter_helper.last_base_rot * helper.pos_on_actor;
				offset.x *= emiter_helper.init_base_scale.x;
				offset.y *= emiter_helper.init_base_scale.y;
				offset.z *= emiter_helper.init_base_scale.z;
				helper.born_pos = emiter_helper.last_base_pos + offset;
				helper.born_rot = emiter_helper.last_base_rot * helper.rot_on_actor;
			}
			break;
		case EmitOriginRule.BaseOnSelf_Static:
		case EmitOriginRule.BaseOnTarget:
			helper.pos_on_actor = Quaternion.Euler(emiter_helper.emiter.emiter_rot) * emiter_helper.next_offset + emiter_helper.emiter.emiter_offset;
			helper.rot_on_actor = Quaternion.Euler(emiter_helper.emiter.emiter_rot) * Quaternion.LookRotation(emiter_helper.emiter.emit_dir.normalized);
			// Uses the trigger-time snapshot, so every bullet in the burst shares the same origin
			// even if the caster or target has moved since.
			Vector3 new_offset = emiter_helper.init_base_rot * helper.pos_on_actor;
			new_offset.x *= emiter_helper.init_base_scale.x;
			new_offset.y *= emiter_helper.init_base_scale.y;
			new_offset.z *= emiter_helper.init_base_scale.z;
			helper.born_pos = emiter_helper.init_base_pos + new_offset;
			helper.born_rot = emiter_helper.init_base_rot * helper.rot_on_actor;
			break;
		}
		
		helper.entity = new GameObject();
		helper.entity.transform.position = helper.born_pos;
		helper.entity.transform.rotation = helper.born_rot;
		
		EffectManager.Instance.PlaySoundEffect(helper.entity, helper.bullet.sound);
		EffectManager.Instance.PlayVisualEffect(helper.entity.transform, helper.bullet.warn_effect, 1.0f, -1);
		EffectManager.Instance.PlayVisualEffect(helper.entity.transform, helper.bullet.visual_effect, 1.0f, -1);
		
		// A tracked transform overrides the stored point with its current position, so AutoTrack
		// and the curve aim where the target is now.
		if(emiter_helper.target)
		{
			helper.target = emiter_helper.target;
			helper.target_pos = emiter_helper.target.position;
		}
		else
		{
			helper.target_pos = emiter_helper.target_pos;
		}
			
		if(helper.bullet.path.type == PathType.Line)
		{
			// A zero height leaves move_curve null, and the bullet then flies straight along its
			// forward axis.
			if(helper.bullet.path.height != 0)
			{
				//先定义一条抛物线的起点，终点和最高点，起点始化为子弹目前所在的位置，终点为先前定义好的target_pos，最高点为两点距离的中点，竖直方向抬高height米，用以将bullet_path.height里面的值只在抛物线的最高点体现出来。保证只改变抛物线的形状，而不改变终点
				Vector3 p1 = helper.entity.transform.position;
				Vector3 p2 = helper.target_pos;
				Vector3 p3 = new Vector3((p2.x - p1.x) * 0.5f + p1.x, (p2.y - p1.y) * 0.5f + p1.y + helper.bullet.path.height * 2, (p2.z - p1.z) * 0.5f + p1.z);
				helper.move_curve = new QuadBez(p1, p2, p3);
				// Example: a distance of 20 at speed 10 gives fly_time 2, so the curve parameter
				// reaches 1 two seconds after birth.
				helper.fly_time = (p2 - p1).magnitude / helper.bullet.path.speed;
			}
		}
		
		if(Config.ShowDebugHUD)
		{
		    CollisionGizmo gizmo = helper.entity.AddComponent<CollisionGizmo>();
		    gizmo.SetCollision(helper.bullet.collision);
		}
		
		// born_time anchors the bullet's lifetime, collision start and curve timing.
		helper.born_time = Time.time;
		emiter_helper.last_emit_time = Time.time;
		emiter_helper.leave_bullet_count--;
		
		bullet_list.AddLast(helper);

        EffectManager.Instance.PlayShockEffect(helper.bullet.shock);
	}
	
	void LateUpdate()
	{
		// Emitters wait emit_time after triggering. With a positive interval they release at most
		// one bullet per frame; otherwise they release the whole remaining count in one frame.
		LinkedListNode<EmiterHelper> eleft = emit_list.First;
		while(eleft != null)
		{
			if(Time.time - eleft.Value.born_time >= eleft.Value.emiter.emit_time)
			{
				if(eleft.Value.emiter.emit_interval > 0)
				{
					if(Time.time - eleft.Value.last_emit_time >= eleft.Value.emiter.emit_interval)
					{
						EmitBullet(eleft.Value);
					}
				}
				else
				{
					// A non-positive interval releases the whole burst at once.
					while(eleft.Value.leave_bullet_count > 0)
						EmitBullet(eleft.Value);
				}
				
				// The next node is saved before Remove so the walk can continue past the removed
				// node.
				if(eleft.Value.leave_bullet_count < 1)
				{
					LinkedListNode<EmiterHelper> pdel = eleft;
					eleft = eleft.Next;
					emit_list.Remove(pdel);
					continue;
				}
			}
			
			eleft = eleft.Next;
		}
		
		LinkedListNode<BulletHelper> bleft = bullet_list.First;
		while(bleft != null)
		{
			// The remaining active time is offset by the visual's start_point. Example: valid_time
			// 2, start_point 0.5, born at 10 gives 0.1 at time 12.4, so the bullet is still
			// active.
			float rtime = bleft.Value.bullet.valid_time - (Time.time - bleft.Value.born_time) + bleft.Value.bullet.visual_effect.start_point;
			if(rtime > 0)
			{
				UpdateBullet(bleft.Value);
			}
			else
			{
			    // An inactive bullet stops moving and colliding, but its entity stays until the
			    // longest of the bullet, visual and warning durations has passed since born_time.
			    float max = Mathf.Max(new float[]{bleft.Value.bullet.visual_effect.valid_time, bleft.Value.bullet.valid_time, bleft.Value.bullet.warn_effect.valid_time});
			    float remain = max - (Time.time - bleft.Value.born_time);
			    if(bleft.Value.entity)
			    {
			        CollisionGizmo gizmo = bleft.Value.entity.GetComponent<CollisionGizmo>();
			        if(gizmo)
			            DestroyImmediate(gizmo);
			    }
			    if(remain < 0)
			    {
					if(bleft.Value.entity)
						DestroyImmediate(bleft.Value.entity);
					LinkedListNode<BulletHelper> bdel = bleft;
					bleft = bleft.Next;
					bullet_list.Remove(bdel);
					continue;
			    }
			}
			
			bleft = bleft.Next;
		}
	}
	
	/// <summary>
	/// Skips bullets whose entity has already been destroyed.
	/// </summary>
	void UpdateBullet(BulletHelper bullet_helper)
	{
		if(!bullet_helper.entity)
			return;
		UpdateBulletPath(bullet_helper);
		UpdateBulletCollision(bullet_helper);
	}
	
	void UpdateBulletPath(BulletHelper bullet_helper)
	{
		Bullet bullet = bullet_helper.bullet;
		switch(bullet.path.type)
		{
		// Re-attaches the bullet to the base node each frame; with no node it stays where it last
		// was.
		case PathType.MasterBased:
			if(bullet_helper.base_node != null)
			{
				bullet_helper.entity.transform.position = bullet_helper.base_node.TransformPoint(bullet_helper.pos_on_actor);
				bullet_helper.entity.transform.rotation = bullet_helper.base_node.rotation * bullet_helper.rot_on_actor;
			}
			break;
		case PathType.Static:
			break;
		case PathType.Line:
 			if(bullet_helper.move_curve == null)
			{
				bullet_helper.entity.transform.position += bullet_helper.entity.transform.rotation * Vector3.forward * bullet.path.speed * Time.deltaTime;
			}
			else
			{
				float t;
				// t grows linearly with age, reaching 1 after fly_time seconds.
				t = (Time.time-bullet_helper.born_time) / bullet_helper.fly_time;
				bullet_helper.entity.transform.position = bullet_helper.move_curve.Interp(t);
			}
			break;
		case PathType.AutoTrack:
			if(bullet_helper.target)
			{
				// Turns toward the target by at most turn_speed degrees per second, then advances;
				// without a target it flies straight.
				Quaternion target_rot = Quaternion.LookRotation(bullet_helper.target.position - bullet_helper.entity.transform.position);
				bullet_helper.entity.transform.rotation = Quaternion.RotateTowards(bullet_helper.entity.transform.rotation, target_rot, bullet.path.turn_speed * Time.deltaTime);
			}
			bullet_helper.entity.transform.position += bullet_helper.entity.transform.rotation * Vector3.forward * bullet.path.speed * Time.deltaTime;
			break;
		}
	}
	
	void UpdateBulletCollision(BulletHelper bullet_helper)
	{
		Bullet bullet = bullet_helper.bullet;
        // Collision starts only after start_time plus the visual's start_point has passed since
        // birth.
        if (Time.time - bullet_helper.born_time > bullet.collision.start_time + bullet.visual_effect.start_point)
		{
			if(bullet.collision.detecte_interval > 0)
			{
				// Interval mode tests every matching actor once per detecte_interval. leave_count
				// drops once per sweep, whether or not anything was hit; a negative
				// max_detecte_count means unlimited sweeps.
				if((bullet_helper.leave_count > 0 || bullet.collision.max_detecte_count < 0) && Time.time - bullet_helper.last_collide_time >= bullet.collision.detecte_interval)
				{
					foreach(MilitaryState state in ActorManager.allActorScript.Values)
					{
						bool needDetect = false;
						switch(bullet_helper.bullet.target)
						{
						case BulletTarget.Self:
							if(state.Camp == bullet_helper.master.Camp)
								needDetect = true;
							break;
						case BulletTarget.Team:
							// Team also matches camps whose values give the same quotient when
							// divided by 100000.
							if(state.Camp == bullet_helper.master.Camp || (uint)state.Camp/100000 == (uint)bullet_helper.master.Camp/100000)

							needDetect = true;
							break;
						case BulletTarget.Enemy:
							if(state.Camp != bullet_helper.master.Camp)
								needDetect = true;
							break;
						}
						
						if(needDetect)
						{
							if(Collision.Detect(bullet_helper.entity.transform, bullet_helper.bullet.collision, state.Controller))
							{
								state.PlayHit(bullet_helper.bullet.hit, bullet_helper);
							}
						}
					}
					
					bullet_helper.leave_count--;
					bullet_helper.last_collide_time = Time.time;
				}
				
			}
			else
			{
				// Continuous mode tests every frame. A hit lands only when an actor newly enters
				// the volume, and each actor can be hit at most max_detecte_count times, or
				// without limit when that is negative.
				foreach(MilitaryState state in ActorManager.allActorScript.Values)
				{
					bool needDetect = false;
					switch(bullet_helper.bullet.target)
					{
					case BulletTarget.Self:
						if(state.Camp == bullet_helper.master.Camp)
							needDetect = true;
						break;
					case BulletTarget.Team:
						if(state.Camp == bullet_helper.master.Camp || (uint)state.Camp/100000 == (uint)bullet_helper.master.Camp/100000)
							needDetect = true;
						break;
					case BulletTarget.Enemy:
						if(state.Camp != bullet_helper.master.Camp)
							needDetect = true;
						break;
					}
				
					CollisionStatus status = null;
					if(!bullet_helper.collided_units.ContainsKey(state))
					{
						status = new CollisionStatus();
						bullet_helper.collided_units.Add(state, status);
					}
					else
					{
						status = bullet_helper.collided_units[state];
					}
					
					if(needDetect)
					{
						if(bullet.collision.max_detecte_count < 0 || status.count < bullet.collision.max_detecte_count)
						{
								if(Collision.Detect(bullet_helper.entity.transform, bullet.collision, state.Controller))
								{
									if(!status.is_in)
									{
										status.count++;
										status.is_in = true;
										state.PlayHit(bullet.hit, bullet_helper);
										if(bullet_helper.leave_count > 0)
											bullet_helper.leave_count--;
									}
								}
								else
								{
									status.is_in = false;
								}
						}
					}
					
				}
				// Setting born_time to -1 makes the lifetime check in LateUpdate fail, so a bullet
				// that has used up its hits expires on the next frame.
				if(bullet.collision.max_collide_count > 0 && bullet_helper.leave_count <= 0)
				{
					bullet_helper.born_time = -1;
				}
			}
		}
	}
}
