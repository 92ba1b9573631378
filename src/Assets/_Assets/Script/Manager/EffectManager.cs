/*
 * Runs three kinds of timed effects: visual prefabs, sound clips on added AudioSources, and camera
 * shakes. Each Play method wraps its setup in a helper object and appends it to that kind's linked
 * list; visual and sound helpers also ask AssetManager to load their asset through an IAssetEvent
 * callback that fills the helper. Update moves visual and sound helpers through the same stages:
 * count down the start delay, start once the delay has passed and the asset is loaded, then
 * destroy, unload and unlink when the lifetime runs out. LateUpdate moves the main camera for
 * shakes. The Stop methods end a visual or sound effect early with the same cleanup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EffectManager : MonoBehaviour
{
    // Static function members.
    private static EffectManager instance = null;
    /// <summary>
    /// Returns the component assigned in the constructor, so it stays null until Unity has created
    /// an EffectManager, and it points to the most recently constructed one.
    /// </summary>
    public static EffectManager Instance
    {
        get
        {
            return instance;
        }
    }

    // Private member variables.

    // 特效对象列表.
    private LinkedList<EffectHelper> effects = new LinkedList<EffectHelper>();

    // 音效对象列表.
    private LinkedList<SoundHelper> sounds = new LinkedList<SoundHelper>();

    // 震动对象列表.
    private LinkedList<ShockHelper> shocks = new LinkedList<ShockHelper>();


	// 构造函数.
    private EffectManager()
    {
        instance = this;
    }

    void Start ()
    {

    }

	void Update ()
    {
        // 更新特效效果.
        UpdateVisualEffect();

        // 更新声音效果.
        UpdateSoundEffect();
	}

    void LateUpdate()
    {
        // 更新震动效果.
        UpdateCameraShock();
    }

    /// <summary>
    /// Each shake first waits out its start delay, then lasts valid_time seconds. It is split into
    /// cycles of 1/shock_rate seconds, and each cycle moves the camera along one randomly chosen
    /// direction.
    /// </summary>
    private void UpdateCameraShock()
    {
        LinkedListNode<ShockHelper> iter = shocks.First;
        while(iter != null)
        {
            ShockHelper helper = iter.Value;

            if(helper.is_playing)
            {
                // 震动播放中.
                helper.leave_dead_time -= Time.deltaTime;
                if(helper.leave_dead_time < 0.0f)
                {
                    // 震动播放结束.
                    LinkedListNode<ShockHelper> remove_node = iter;
                    // Step to the next node before removing this one, because a node removed from
                    // a LinkedList no longer links to its neighbours.
                    iter = iter.Next;

                    shocks.Remove(remove_node);
                    continue;
                }
                else
                {
                    // 震动时间未达到.
                    float frac = (Time.time - helper.change_time) / helper.cycle_time;

                    // frac is the share of the current cycle that has passed. With shock_rate 5, a
                    // cycle lasts 0.2 s, and 0.05 s into it frac is 0.25.
                    if(frac < 1.0f)
                    {
                        Camera main_camera = Camera.main;
                        if(main_camera != null)
                        {
                            // The sine runs from 0 up to +1, down to -1 and back over one cycle.
                            // At frac 0.25 the offset is the full shock_range, and at frac 0.5 it
                            // is zero.
                            float move_ratio = Mathf.Sin(frac * Mathf.PI * 2.0f) * helper.source.shock_range;

                            // Rotates the x axis by shock_angle about z to get a direction in the
                            // view plane, before the next step turns it into a world direction.
                            Vector3 vec = Quaternion.Euler(new Vector3(0f, 0f, helper.shock_angle)) * Vector3.right;
                            // 转换为相机坐标.
                            vec = main_camera.transform.rotation * vec;

                            // The offset is added to the camera's current position on every frame
                            // the shake runs.
                            main_camera.transform.position += vec * move_ratio;
                        }
                    }
                    else
                    {
                        // Range(0, 2) with integers returns 0 or 1, so each half of the angle
                        // choice is picked about equally often.
                        if(UnityEngine.Random.Range(0, 2) == 0)
                        {
                            helper.shock_angle = UnityEngine.Random.Range(-80.0f, 80.0f);
                        }
                        else
                        {
                            helper.shock_angle = UnityEngine.Random.Range(170.0f, 350.0f);
                        }

                        // Restarting change_time sets frac back to 0, so a new cycle begins in the
                        // newly chosen direction.
                        helper.change_time = Time.time;
                    }
                }
            }
            else
            {
                // 震动起始前等待.
                helper.leave_start_time -= Time.deltaTime;
                if(helper.leave_start_time < 0.0f)
                {
                    // The lifetime is counted only from the end of the start delay, so a shake
                    // ends about start_point + valid_time seconds after PlayShockEffect.
                    helper.leave_dead_time = helper.source.valid_time;

                    helper.change_time = Time.time;
                    // shock_rate is cycles per second. For example, a rate of 10 gives 0.1 s per
                    // cycle.
                    helper.cycle_time = 1.0f / helper.source.shock_rate;

                    if(UnityEngine.Random.Range(0, 2) == 0)
                    {
                        helper.shock_angle = UnityEngine.Random.Range(-80.0f, 80.0f);
                    }
                    else
                    {
                        helper.shock_angle = UnityEngine.Random.Range(170.0f, 350.0f);
                    }

                    helper.is_playing = true;
                }
            }

            iter = iter.Next;
        }
    }

    /// <summary>
    /// Returns null for a null argument. The returned helper is the live entry in the list, and the
    /// update loop removes it when its time is up.
    /// </summary>
    public ShockHelper PlayShockEffect(ShockEffect shock_effect)
    {
        if(shock_effect != null)
        {
            ShockHelper shock_helper = new ShockHelper();

            shock_helper.source = new ShockEffect(shock_effect);
            shock_helper.leave_start_time = shock_effect.start_point;

            shocks.AddLast(shock_helper);

            return shock_helper;
        }

        return null;
    }

    /// <summary>
    /// A helper counts as playing only once its prefab has been instantiated. Its lifetime is
    /// measured from instance_time, which is set when the start delay first runs out.
    /// </summary>
    private void UpdateVisualEffect()
    {
        LinkedListNode<EffectHelper> iter = effects.First;
        while (iter != null)
        {
            EffectHelper helper = iter.Value;

            if (helper.is_playing)
            {   
                // 特效播放中.
                if(helper.root != null &&
                   helper.source.binding_time > 0.0f &&
                   Time.time - helper.instance_time > helper.source.binding_time)
                {
                    // 解除绑定.
                    helper.root = null;
                    // Once binding_time seconds have passed since instance_time, the entity is
                    // unparented. It stays where it is in the world and no longer follows the
                    // bone.
                    helper.entity.transform.parent = null;
                }
                
                // A valid_time of -1 keeps the effect alive only while its entity exists. If the
                // entity has been destroyed, the elapsed time is always greater than -1, so the
                // next check removes the helper.
                if (helper.source.valid_time == -1.0f && helper.entity)
                {
                    // 永远不会结束的特效.
                }
                else
                {
                    // Example: with start_point 0.5 and valid_time 2, the entity is destroyed
                    // about 2.5 s after PlayVisualEffect, provided the asset loaded before the
                    // delay ran out.
                    if(Time.time - helper.instance_time > helper.source.valid_time)
                    {
                        // 特效播放完成.
                        GameObject.DestroyImmediate(helper.entity);
                        // Balances the LoadAsset call made in PlayVisualEffect.
                        AssetManager.Instance.UnLoadAsset(helper.source.asset);

                        LinkedListNode<EffectHelper> remove_node = iter;
                        iter = iter.Next;

                        effects.Remove(remove_node);
                        continue;
                    }
                }
            }
            else
            {
                // 特效未播放.
                helper.leave_start_time -= Time.deltaTime;
                // While the asset is still loading or no prefab was found, the helper stays
                // unplayed, and this check runs again every frame.
                if (helper.leave_start_time < 0.0f)
                {
                    // 特效计时到.
                    if (helper.asset_loaded && helper.prefab)
                    {
                        helper.entity = (GameObject.Instantiate(helper.prefab)) as GameObject;
                       

                        // A layer of -1 keeps the prefab's own layers.
                        if (helper.layer != -1 && helper.entity != null)
                        {
                             Utils.SetLayer(helper.entity.transform, helper.layer);
                        }

                        if (helper.source.binding == "不绑定")
                        {
                            // Without a root, only the position saved at play time is applied. The
                            // scale and rotation stay those of the prefab.
                            if (helper.root == null)
                            {
                                helper.entity.transform.position = helper.bornPos;
                            }
                            else
                            {
                                // Copies the root's pose once without parenting, so the effect
                                // does not follow the root after this frame.
                                helper.entity.transform.position = helper.root.position;
                                helper.entity.transform.localScale = new Vector3(helper.source.scale, helper.source.scale, helper.source.scale) * helper.extra_scale;
                                helper.entity.transform.rotation = helper.root.rotation;
                            }

                        }

                        else
                        {
                            // Bound effects are parented to root and placed at its origin, with
                            // the combined scale applied locally.
                            helper.entity.transform.parent = helper.root;
                            helper.entity.transform.localPosition = Vector3.zero;
                            helper.entity.transform.localScale = new Vector3(helper.source.scale, helper.source.scale, helper.source.scale) * helper.extra_scale;
                            helper.entity.transform.localRotation = Quaternion.identity;
                        }


                        //父节点如果是人物身上的特效，那么粒子从startSize开始渐渐变大，所以要重设一下粒子大小
                        //如果当前节点不是最顶层节点
                        ParticleSystem[] children = helper.entity.GetComponentsInChildren<ParticleSystem>();
                        if (children != null)
                        {
                            for (int i = 0; i < children.Length; i++)
                            {
                                // The entity's own ParticleSystem is skipped here because it is
                                // scaled separately below, so it is not scaled twice.
                                if (children[i].gameObject == helper.entity) continue;
                                // With scale 2 and extra_scale 1.5, a startSize of 1 becomes 3.
                                // Start speed and gravity are multiplied by the same factor.
                                children[i].startSize *= helper.source.scale * helper.extra_scale;
                                children[i].startSpeed *= helper.source.scale * helper.extra_scale;
                                children[i].gravityModifier *= helper.source.scale * helper.extra_scale;
                            }
                        }

                        //如果当前节点是粒子
                        ParticleSystem self = helper.entity.GetComponent<ParticleSystem>();
                        if(self)
                        {
                            self.startSize *= helper.source.scale * helper.extra_scale;
                            self.startSpeed *= helper.source.scale * helper.extra_scale;
                            self.gravityModifier *= helper.source.scale * helper.extra_scale;

                        }

                        helper.is_playing = true;
                    }

                    // -1 marks instance_time as unset. It is recorded only once, even if the
                    // prefab has not been instantiated yet.
                    if (helper.instance_time == -1.0f)
                    {
                        helper.instance_time = Time.time;
                    }
                }
            }

            iter = iter.Next;
        }
    }

    /// <summary>
    /// Fills a waiting EffectHelper with the loaded prefab. asset_loaded is set even when the asset
    /// has no main asset, and the return value reports whether a prefab was found.
    /// </summary>
    class EffectAssetEvent : IAssetEvent
    {
        private EffectHelper effect_helper;

        public EffectAssetEvent(string file_name, EffectHelper effect_helper) : base (file_name)
        {
            this.effect_helper = effect_helper;
        }

        public override bool OnAssetLoad(Asset asset)
        {
            effect_helper.asset_loaded = true;
            if(asset.main_asset)
            {
                effect_helper.prefab = asset.main_asset;

                return true;
            }

            return false;
        }

        public override void OnAssetLoadFailed(string error)
        {
            
        }
    }

    /// <summary>
    /// bone is read for bornPos before anything else uses it, so it must not be null. The
    /// VisualEffect settings are copied into a new object, and the start delay comes from
    /// start_point.
    /// </summary>
    public EffectHelper PlayVisualEffect(Transform bone, VisualEffect effect, float extra_scale = 1.0f,int layer = -1)
    {
        if(effect == null || effect.asset == null || effect.asset.Length < 1)
        {
            return null;
        }

        EffectHelper helper = new EffectHelper();
        helper.source = new VisualEffect(effect);
        helper.root = bone;
        helper.extra_scale = extra_scale;
		helper.bornPos=bone.position;
        helper.leave_start_time = helper.source.start_point;
        helper.is_playing = false;
        helper.layer = layer;

        // The request is made before the helper is added to the list, and the helper becomes
        // playable only after OnAssetLoad has set asset_loaded.
        AssetManager.Instance.LoadAsset(new EffectAssetEvent(effect.asset, helper));

        effects.AddLast(helper);

        return helper;
    }

    /// <summary>
    /// Finds the helper with a linear search and does nothing if the helper is no longer in the
    /// list. entity may still be null if the effect never started.
    /// </summary>
    public void StopVisualEffect(EffectHelper effect_helper)
    {
        LinkedListNode<EffectHelper> helper_node = effects.Find(effect_helper);
        if(helper_node == null)
        {
            return;
        }

        GameObject.DestroyImmediate(helper_node.Value.entity);
        AssetManager.Instance.UnLoadAsset(helper_node.Value.source.asset);

        effects.Remove(helper_node);
    }

    /// <summary>
    /// Uses the same stages as the visual loop, but here the lifetime counts down leave_dead_time
    /// instead of comparing against a start time.
    /// </summary>
    private void UpdateSoundEffect()
    {
        LinkedListNode<SoundHelper> iter = sounds.First;
        while (iter != null)
        {
            SoundHelper helper = iter.Value;

            if (helper.is_playing)
            {
                // 音效播放中.
                if (helper.sfx.valid_time == -1.0f && helper.audio_source)
                {
                    // 永远不会结束的音效.
                }
                else
                {
                    // leave_dead_time was set to valid_time in PlaySoundEffect, but it only starts
                    // counting down after the sound is marked as playing.
                    helper.leave_dead_time -= Time.deltaTime;
                    if (helper.leave_dead_time < 0.0f)
                    {
                        // 音效播放完成.
                        if(helper.audio_source)
                        {   
                            helper.audio_source.Stop();
                            // Only the AudioSource component added in PlaySoundEffect is
                            // destroyed. The GameObject it sits on is left alone.
                            GameObject.DestroyImmediate(helper.audio_source);
                        }
                        
                        AssetManager.Instance.UnLoadAsset(helper.sfx.asset);

                        LinkedListNode<SoundHelper> remove_node = iter;
                        iter = iter.Next;

                        sounds.Remove(remove_node);
                        continue;
                    }
                }
            }
            else
            {
                // 音效未播放.
                helper.leave_start_time -= Time.deltaTime;
                // Both conditions must hold: the delay has passed and the load callback has run.
                if (helper.leave_start_time < 0.0f && helper.asset_loaded)
                {
                    if(helper.clip && helper.audio_source)
                    {
                        helper.audio_source.clip = helper.clip;
                        // When ExchangeGUI.isSound is false, the clip is assigned but never
                        // played. The helper is still marked as playing, so its lifetime runs out
                        // and it is cleaned up as usual.
                        if(ExchangeGUI.isSound)
                        {
                            helper.audio_source.Play();
                        }
                        
                    }

                    // Set even when there is no clip or source, so that such helpers still reach
                    // the timeout branch and are removed.
                    helper.is_playing = true;
                }
            }
            iter = iter.Next;
        }
    }

    class SoundAssetEvent : IAssetEvent
    {
        private SoundHelper sound_helper;

        public SoundAssetEvent(string file_name, SoundHelper sound_helper) : base(file_name)
        {
            this.sound_helper = sound_helper;
        }

        public override bool OnAssetLoad(Asset asset)
        {
            sound_helper.asset_loaded = true;
            if (asset.main_asset)
            {
                // The direct cast throws if the loaded main asset is not an AudioClip.
                sound_helper.clip = (AudioClip)(asset.main_asset);

                return true;
            }

            return false;
        }

        public override void OnAssetLoadFailed(string error)
        {
        }
    }

    /// <summary>
    /// Unlike PlayVisualEffect, the SoundEffect is stored as given, not copied. go must not be
    /// null, because an AudioSource is added to it right away.
    /// </summary>
    public SoundHelper PlaySoundEffect(GameObject go, SoundEffect sfx)
    {
        if(sfx == null || sfx.asset == null || sfx.asset.Length < 1)
        {
            return null;
        }

        SoundHelper helper = new SoundHelper();
        helper.sfx = sfx;
        helper.audio_source = go.AddComponent<AudioSource>();
        helper.leave_start_time = sfx.start_point;
        helper.leave_dead_time = sfx.valid_time;
        helper.is_playing = false;

        AssetManager.Instance.LoadAsset(new SoundAssetEvent(sfx.asset, helper));

        sounds.AddLast(helper);

        return helper;
    }

    /// <summary>
    /// Same cleanup as the timeout branch in UpdateSoundEffect, applied at once to a helper that is
    /// still in the list.
    /// </summary>
    public void StopSoundEffect(SoundHelper sound_helper)
    {
        LinkedListNode<SoundHelper> helper_node = sounds.Find(sound_helper);
        if (helper_node == null)
        {
            return;
        }

        if (helper_node.Value.audio_source)
        {
            helper_node.Value.audio_source.Stop();
            GameObject.DestroyImmediate(helper_node.Value.audio_source);
        }

        AssetManager.Instance.UnLoadAsset(helper_node.Value.sfx.asset);

        sounds.Remove(helper_node);
    }
}
