/*
 * Streams the assets of a scene's recorded objects in and out around a viewer, and loads the
 * skybox and terrain textures at startup, all through AssetManager request objects whose callbacks
 * install the loaded assets. Start hides every recorded object's renderers and computes the scene
 * bounds, so SetScene must be called after Start. SetScene picks a mode: Once sorts all objects by
 * distance and Update requests them in one pass, while BaseArea splits the bounds into a grid and
 * Update loads the viewer's cell and its neighbours, unloading cells that leave that window. Each
 * object's final request carries a callback that counts progress, and the batch's final one
 * applies static batching and reports the first finished load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// Chooses how Update streams objects after SetScene has been called.
/// </summary>
public enum SceneLoadMode
{
    /// <summary>
    /// Every recorded object is requested once, nearest to the viewer first.
    /// </summary>
    Once,
    /// <summary>
    /// Objects are streamed by grid cell around the viewer's position.
    /// </summary>
    BaseArea
}

public class SceneInfo : MonoBehaviour {

    /// <summary>
    /// Scene bounds on the ground plane: Rect x is world x and Rect y is world z. xMin and yMin
    /// start at float.MaxValue so the first object's minimum always replaces them.
    /// </summary>
    private Rect scene_rect_size = new Rect(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);

    public MaterialReference sky_box_data;
    public List<TerrainReference> terrain_ref_data;
    /// <summary>
    /// Objects whose assets are streamed; each one's rect is its footprint in the same x/z space as
    /// scene_rect_size.
    /// </summary>
    public List<GameObjectAssetReference> original_scene_data;

    private SceneLoadMode load_mode;

    private Texture2D splat_texture;

    /// <summary>
    /// One grid cell. counter is a reference count of how many viewer windows (a cell plus its
    /// neighbours) currently include this cell, and its objects become unload candidates once it
    /// falls to zero or below.
    /// </summary>
    private class SceneArea
    {
        public int counter = 0;
        public Rect rect;
        public List<GameObjectAssetReference> gameobject_list = new List<GameObjectAssetReference>();
        public List<SceneArea> neighbors = new List<SceneArea>();
    }
    
    /// <summary>
    /// Indexed as [row][column]; rows run along world z and columns along world x.
    /// </summary>
    private List<List<SceneArea>> runtime_scene_area = new List<List<SceneArea>>();

    private int scene_area_col;
    private int scene_area_row;
    /// <summary>
    /// Cell edge length in world units; SetScene overwrites it, and GetArea must use the same value
    /// that SplitArea used.
    /// </summary>
    private float area_size = 100f;

    private Transform viewer;
    /// <summary>
    /// Position used for distance sorting and for cell lookup; refreshed from viewer each frame in
    /// BaseArea mode when a viewer transform was given.
    /// </summary>
    private Vector3 viewer_position;

    private bool is_started = false;
    /// <summary>
    /// Starts at -10 so that Time.time - time_to_cal exceeds 5 on the very first BaseArea update
    /// and the first cell loads without waiting.
    /// </summary>
    private float time_to_cal = -10;

    private bool is_load_all = false;

    /// <summary>
    /// Number of objects requested in the current batch; with loaded_count it gives Progress.
    /// </summary>
    private int need_load_count = 0;
    private int loaded_count = 0;
    private bool is_done = false;
    /// <summary>
    /// Cleared after the first completed batch so FinishSceneLoad is reported only once.
    /// </summary>
    private bool is_first_batch = true;

    /// <summary>
    /// Fraction of the current batch's objects whose final request has called back; for example 3
    /// done of 12 requested gives 0.25. It reads 0 when nothing was requested.
    /// </summary>
    public float Progress
    {
        get{
            return need_load_count > 0 ? (float)loaded_count / (float)need_load_count : 0f;
        }
    }

    /// <summary>
    /// True once the last object of the current batch has called back, or immediately in BaseArea
    /// mode when a recompute finds nothing new to load.
    /// </summary>
    public bool isDone
    {
        get {
                return is_done;
        }
    }

    public Transform Viewer
    {
        get { return viewer; }
    }

    /// <summary>
    /// Maps a world position to its grid cell by offsetting from the bounds' minimum corner and
    /// dividing by area_size, clamping so positions outside the bounds land in the nearest edge
    /// cell. Example: xMin = -50, area_size = 100, pos.x = 230 gives offset 280 and column 2.
    /// </summary>
    private SceneArea GetArea(Vector3 pos)
    {
        Vector2 offset = new Vector2(pos.x - scene_rect_size.xMin, pos.z - scene_rect_size.yMin);
        int col = Mathf.Clamp((int)(offset.x / area_size), 0, scene_area_col - 1);
        int row = Mathf.Clamp((int)(offset.y / area_size), 0, scene_area_row - 1);
        return runtime_scene_area[row][col];
    }

    /// <summary>
    /// Runs once from Start: hides the recorded objects' renderers so nothing shows until its
    /// materials arrive, and grows scene_rect_size to enclose every object's rect.
    /// </summary>
    private void CollectionSceneData()
    {
        Vector3[] corners = new Vector3[8];
        Vector3 scene_center = Vector3.zero;
        for (int i = 0; i < original_scene_data.Count; i++)
        {
            // All Renderer components on the object are disabled here; SceneAssetRequest
            // re-enables only the first one when a material loads.
            Renderer[] renderers = original_scene_data[i].gameObject.GetComponents<Renderer>();
            if (renderers.Length > 0)
            {
                for (int n= 0; n < renderers.Length; n++)
                {
                    renderers[n].enabled = false;
                }
            }
            if (original_scene_data[i].rect.xMin < scene_rect_size.xMin)
            {
                scene_rect_size.xMin = original_scene_data[i].rect.xMin;
            }
            if (original_scene_data[i].rect.yMin < scene_rect_size.yMin)
            {
                scene_rect_size.yMin = original_scene_data[i].rect.yMin;
            }
            if (original_scene_data[i].rect.xMax > scene_rect_size.xMax)
            {
                scene_rect_size.xMax = original_scene_data[i].rect.xMax;
            }
            if (original_scene_data[i].rect.yMax > scene_rect_size.yMax)
            {
                scene_rect_size.yMax = original_scene_data[i].rect.yMax;
            }
        }
        
    }

    /// <summary>
    /// Builds the grid over scene_rect_size and links each cell to its neighbours; it needs the
    /// bounds from CollectionSceneData.
    /// </summary>
    private void SplitArea(float size)
    {
        if (original_scene_data.Count == 0)
        {
            return;
        }
        float now = Time.realtimeSinceStartup;
        // Ceiling so the last partial strip still gets a cell: a width of 250 with size 100 gives
        // 3 columns, the last one reaching 50 past the bounds.
        scene_area_col = Mathf.CeilToInt(scene_rect_size.width / size);
        scene_area_row = Mathf.CeilToInt(scene_rect_size.height / size);

        for (int j = 0; j < scene_area_row; j++)
        {
            List<SceneArea> col_list = new List<SceneArea>();
            runtime_scene_area.Add(col_list);
            for (int i = 0; i < scene_area_col; i++)
            {
                SceneArea area = new SceneArea();
                area.rect = new Rect(scene_rect_size.xMin + i * size, scene_rect_size.yMin + j * size, size, size);
                
                col_list.Add(area);
            }
        }
        for (int j = 0; j < scene_area_row; j++)
        {
            for (int i = 0; i < scene_area_col; i++)
            {
                SceneArea area = runtime_scene_area[j][i];
                
                // An object is added to every cell its rect overlaps, so one object can sit in
                // several cells; Update removes these duplicates when it merges cells.
                for (int n = 0; n < original_scene_data.Count; n++)
                {
                    if (area.rect.Overlaps(original_scene_data[n].rect))
                    {
                        area.gameobject_list.Add(original_scene_data[n]);
                    }
                }

                // Adds up to eight neighbours (the rows above and below plus left and right),
                // skipping those past the grid edge, so a corner cell gets 3 and an edge cell gets
                // 5.
                if (j > 0)
                {

                    area.neighbors.Add(runtime_scene_area[j - 1][i]);
                    if (i > 0)
                    {
                        area.neighbors.Add(runtime_scene_area[j - 1][i - 1]);
                    }
                    if (i < scene_area_col - 1)
                    {
                        area.neighbors.Add(runtime_scene_area[j - 1][i + 1]);
                    }
                }

                if (j < scene_area_row - 1)
                {
                    area.neighbors.Add(runtime_scene_area[j + 1][i]);
                    if (i > 0)
                    {
                        area.neighbors.Add(runtime_scene_area[j + 1][i - 1]);
                    }
                    if (i < scene_area_col - 1)
                    {
                        area.neighbors.Add(runtime_scene_area[j + 1][i + 1]);
                    }
                }
                if (i > 0)
                {
                    area.neighbors.Add(runtime_scene_area[j][i - 1]);
                }
                if (i < scene_area_col - 1)
                {
                    area.neighbors.Add(runtime_scene_area[j][i + 1]);
                }
            }
        }
    

    }

    void Awake()
    {
        // A 2x2 placeholder assigned to every splat layer in LoadTerrainTexture until the real
        // terrain textures arrive.
        splat_texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
    }

    /// <summary>
    /// Skybox and terrain requests are issued here; CollectionSceneData runs last and must finish
    /// before SetScene builds the grid.
    /// </summary>
    public void Start()
    {
        if (sky_box_data != null)
        {
            LoadSkybox(sky_box_data);
        }

        if (terrain_ref_data != null && terrain_ref_data.Count > 0)
        {
            for (int i = 0; i < terrain_ref_data.Count; i++)
            {
                LoadTerrainTexture(terrain_ref_data[i]);
                LoadTerrainDetail(terrain_ref_data[i]);
            }
        }

        CollectionSceneData();

    }

    /// <summary>
    /// Starts streaming from a fixed position that is never updated, so in BaseArea mode the loaded
    /// window stays where it began.
    /// </summary>
    public void SetScene(Vector3 born_pos, SceneLoadMode loadMode = SceneLoadMode.BaseArea, float area_size = 100f)
    {
        viewer_position = born_pos;
        load_mode = loadMode;

        this.area_size = area_size;

        if (loadMode == SceneLoadMode.Once)
        {
            // Sorting by distance to born_pos makes Update request the nearest objects first.
            original_scene_data.Sort(new Comparison<GameObjectAssetReference>(Comparison));
        }
        else
         {
            // Builds the grid from the bounds computed in Start.
            SplitArea(area_size);
         }


         // Update does nothing until this flag is set.
         is_started = true;
    }

    /// <summary>
    /// Same as the position overload, but keeps the transform so BaseArea mode follows it every
    /// frame.
    /// </summary>
    public void SetScene(Transform viewer, SceneLoadMode loadMode = SceneLoadMode.BaseArea, float area_size = 100f)
    {
        this.viewer = viewer;
        viewer_position = viewer.position;
        load_mode = loadMode;

        this.area_size = area_size;

        if (loadMode == SceneLoadMode.Once)
        {
            original_scene_data.Sort(new Comparison<GameObjectAssetReference>(Comparison));
        }
        else
        {
            SplitArea(area_size);
        }


        is_started = true;
    }

    /// <summary>
    /// Orders objects by squared distance to viewer_position; skipping the square root keeps the
    /// same order, since both distances are non-negative.
    /// </summary>
    public int Comparison(GameObjectAssetReference go1, GameObjectAssetReference go2)
    {
        Vector3 delta1 = go1.gameObject.transform.position - viewer_position;
        float magnitude1 = delta1.sqrMagnitude;

        Vector3 delta2 = go2.gameObject.transform.position - viewer_position;
        float magnitude2 = delta2.sqrMagnitude;

        return magnitude1.CompareTo(magnitude2);
    }

    // Update is called once per frame
    public void Update () {
        if (!is_started)
        {
            return;
        }

        switch (load_mode)
        {
            case SceneLoadMode.Once:
                if (!is_load_all)
                {
                    // is_load_all makes this block run once; each object is requested here and the
                    // final one is flagged as last in the batch so its callback finishes the
                    // batch.
                    loaded_count = 0;
                    need_load_count = original_scene_data.Count;
                    is_done = false;
                    is_load_all = true;
                    for (int i = 0; i < original_scene_data.Count; i ++)
                    {
                        LoadGameObject(original_scene_data[i], i == original_scene_data.Count - 1);
                    }
                }

                break;

            case SceneLoadMode.BaseArea:
                {
                    if (viewer)
                    {
                        viewer_position = viewer.position;
                    }
                    // Recomputes at most every 5 seconds, but returning early below leaves
                    // time_to_cal unchanged, so while the viewer stays in the same cell the check
                    // repeats every frame.
                    if (Time.time - time_to_cal > 5)
                    {
                        SceneArea area_to_load = GetArea(viewer_position);
                        if (area_to_load == null)
                        {
                            return;
                        }
                        // Still in the cell handled last time, so the loaded window is unchanged.
                        if (area_to_load == left_area)
                        {
                            return;
                        }
                        // Union of the objects in the viewer's cell and all its neighbours,
                        // deduplicated with Exists because one object can sit in several cells.
                        List<GameObjectAssetReference> neighbor_list = new List<GameObjectAssetReference>();
                        for (int i = 0; i < area_to_load.gameobject_list.Count; i++)
                        {
                            if (!neighbor_list.Exists(item => item == area_to_load.gameobject_list[i]))
                            {
                                neighbor_list.Add(area_to_load.gameobject_list[i]);
                            }
                        }
                        // The new cell and each neighbour gain one reference, before the old
                        // window's references are dropped below.
                        area_to_load.counter ++;
                        for (int i = 0; i < area_to_load.neighbors.Count; i++)
                        {
                            SceneArea neighbor = area_to_load.neighbors[i];
                            for (int j = 0; j < neighbor.gameobject_list.Count; j++)
                            {
                                if (!neighbor_list.Exists(item => item == neighbor.gameobject_list[j]))
                                {
                                    neighbor_list.Add(neighbor.gameobject_list[j]);
                                }
                            }
                            neighbor.counter++;
                        }
                        List<GameObjectAssetReference> left_list = new List<GameObjectAssetReference>();
                        // Drops one reference from the previous cell and each of its neighbours.
                        // Example: moving from column 1 to column 2 in the same row, cells in both
                        // windows go +1 then -1 and stay loaded, while cells only in the old
                        // window fall to 0 and their objects not in the new union are queued for
                        // unload.
                        if (left_area != null)
                        {
                            for (int i = 0; i < left_area.neighbors.Count; i++)
                            {
                                SceneArea neighbor = left_area.neighbors[i];
                                neighbor.counter--;
                                if (neighbor.counter <= 0)
                                {
                                    for (int j = 0; j < neighbor.gameobject_list.Count; j++)
                                    {
                                        // An object shared with the new window is skipped, so it
                                        // stays loaded even though this cell was dropped.
                                        if (!neighbor_list.Exists(item => item == neighbor.gameobject_list[j]))
                                        {
                                            left_list.Add(neighbor.gameobject_list[j]);
                                        }
                                    }
                                }
                            }
                            left_area.counter--;
                            if (left_area.counter <= 0)
                            {
                                for (int i = 0; i < left_area.gameobject_list.Count; i++)
                                {
                                    if (!neighbor_list.Exists(item => item == left_area.gameobject_list[i]))
                                    {
                                        left_list.Add(left_area.gameobject_list[i]);
                                    }
                                }
                            }
                        }

                        // Objects that are already loaded are not requested again; only new ones
                        // count toward need_load_count.
                        neighbor_list.RemoveAll(item => item.is_loaded == true);

                        need_load_count = neighbor_list.Count;
                        is_done = need_load_count <= 0 ? true : false;

                        // The final object requested is flagged so its callback marks the batch
                        // done.
                        for (int i = 0; i < need_load_count; i++)
                        {
                            LoadGameObject(neighbor_list[i], i == need_load_count - 1);
                        }

                        for (int i = 0; i < left_list.Count; i++)
                        {
                            // left_list can hold the same object twice when it overlapped several
                            // dropped cells; UnLoadGameObject clears is_loaded, so the second
                            // entry is skipped here.
                            if (left_list[i].is_loaded)
                            {
                                UnLoadGameObject(left_list[i]);
                            }
                        }
                        // Remembers this cell so the next move can release its references.
                        left_area = area_to_load;
                        time_to_cal = Time.time;
                    }
                }
                break;
        }

    }

    /// <summary>
    /// Cell the viewer was in at the last recompute; null until the first one, so no unloading
    /// happens on the first pass.
    /// </summary>
    private SceneArea left_area = null;

    /// <summary>
    /// Requests the skybox material and each of its textures as separate assets; SkyboxRequest
    /// assigns each one as it arrives.
    /// </summary>
    private void LoadSkybox(MaterialReference skybox)
    {
        AssetManager.Instance.LoadAsset(new SkyboxRequest(skybox, skybox.asset_name), null);

        for (int i = 0; i < skybox.textures_asset.Count; i++)
        {
            SkyboxRequest skybox_req = new SkyboxRequest(skybox, skybox.textures_asset[i]);
            AssetManager.Instance.LoadAsset(skybox_req, null);
        }
    }

    private void UnLoadSkybox(MaterialReference skybox)
    {
        for (int i = 0; i < skybox.textures_asset.Count; i++)
        {
            AssetManager.Instance.UnLoadAsset(skybox.textures_asset[i], false);
        }
        AssetManager.Instance.UnLoadAsset(skybox.asset_name, true);
    }

    /// <summary>
    /// Callback for one terrain layer's texture or normal map. It fills in the splat prototype it
    /// was given, and the request that also holds the whole array installs that array and the alpha
    /// maps on the terrain.
    /// </summary>
    private class TerrainSplatsRequest : IAssetEvent
    {
        TerrainReference terrain_ref;
        SplatPrototype dest_splat;

        SplatPrototype[] dest_splats;

        public TerrainSplatsRequest(TerrainReference terrain_ref, string asset_name, SplatPrototype dest_splat, SplatPrototype[] dest_splats) : base(asset_name)
        {
            this.terrain_ref = terrain_ref;
            this.dest_splat = dest_splat;

            this.dest_splats = dest_splats;
        }

        public override bool OnAssetLoad(Asset asset)
        {
            bool result = false;
            //normalmap
            int index = terrain_ref.textures.FindIndex(item => item.normalMap_asset == asset.asset_name);
            if (index > -1)
            {
                dest_splat.normalMap = asset.main_asset as Texture2D;
                result = true;
            }

            //texture
            index = terrain_ref.textures.FindIndex(item => item.texture_asset == asset.asset_name);
            if (index > -1)
            {
                dest_splat.texture = asset.main_asset as Texture2D;
                result = true;
            }

            //splats
            if (dest_splats != null)
            {
                // Swaps the placeholder prototypes for the filled array and destroys the textures
                // the old prototypes held.
                SplatPrototype[] old = terrain_ref.terrain.terrainData.splatPrototypes;
                terrain_ref.terrain.terrainData.splatPrototypes = dest_splats;
                for (int i = 0; i < old.Length; i++) {
                    UnityEngine.Object.DestroyImmediate(old[i].texture);
                }
				if(terrain_ref.alpha_map){
					int texture_count = terrain_ref.textures.Count;
					// Alpha maps are laid out [y, x, layer], so GetPixel(k, j) reads column k of
					// row j. Each colour channel weights one layer: with 3 textures, red, green
					// and blue feed layers 0 to 2 and alpha is unused; layers past the fourth stay
					// zero.
					float[,,] alphaMaps = new float[terrain_ref.alpha_map.height, terrain_ref.alpha_map.width, texture_count];
					for(int j = 0; j < alphaMaps.GetLength(0); j ++){
						for(int k = 0; k < alphaMaps.GetLength(1); k ++){
							Color c = terrain_ref.alpha_map.GetPixel(k, j);
							if(texture_count > 0){
								alphaMaps[j, k, 0] = c.r;
							}
							if(texture_count > 1){
								alphaMaps[j, k, 1] = c.g;
							}
							
							if(texture_count > 2){
								alphaMaps[j, k, 2] = c.b;
							}
							
							if(texture_count > 3){
								alphaMaps[j, k, 3] = c.a;
							}
						}
					}
					
					terrain_ref.terrain.terrainData.SetAlphamaps(0, 0, alphaMaps);
				}
                result = true;
            }
            
            return result;
        }

        public override void OnAssetLoadFailed(string error)
        {
            
        }
    }

    /// <summary>
    /// Callback for one terrain detail texture; the request for the final detail also installs the
    /// whole prototype array on the terrain.
    /// </summary>
    private class TerrainDetailsRequest : IAssetEvent
    {
        TerrainReference terrain_ref;
        DetailPrototype dest_detail;

        DetailPrototype[] dest_details;

        public TerrainDetailsRequest(TerrainReference terrain_ref, string asset_name, DetailPrototype dest_detail, DetailPrototype[] dest_details) : base(asset_name)
        {
            this.terrain_ref = terrain_ref;
            this.dest_detail = dest_detail;

            this.dest_details = dest_details;
        }

        public override bool OnAssetLoad(Asset asset)
        {
            if (dest_detail != null)
            {
                dest_detail.prototypeTexture = asset.main_asset as Texture2D;
            }

            //details
            if (dest_details != null)
            {
                terrain_ref.terrain.terrainData.detailPrototypes = dest_details;
            }
            return true;
        }

        public override void OnAssetLoadFailed(string error)
        {

        }
    }

    /// <summary>
    /// Installs placeholder layers using the 2x2 texture, then builds a second array with each
    /// layer's tiling and requests its normal map and texture. Only the request for the final
    /// layer's texture carries splats2, so the terrain's prototypes are replaced when that request
    /// completes.
    /// </summary>
    private void LoadTerrainTexture(TerrainReference terrain_ref)
    {
        if (terrain_ref.textures.Count > 0)
        {
            SplatPrototype[] splats = new SplatPrototype[terrain_ref.textures.Count];
            for (int i = 0; i < splats.Length; i++)
            {
                splats[i] = new SplatPrototype();
                splats[i].texture = splat_texture;
            }
            terrain_ref.terrain.terrainData.splatPrototypes = splats;

            SplatPrototype[] splats2 = new SplatPrototype[terrain_ref.textures.Count];
            for (int i = 0; i < splats2.Length; i++)
            {
                splats2[i] = new SplatPrototype();
                splats2[i].tileOffset = terrain_ref.textures[i].tileOffset;
                splats2[i].tileSize = terrain_ref.textures[i].tileSize;
                splats2[i].texture = null;
                splats2[i].normalMap = null;

                // Null or empty asset names are skipped, so a layer without a normal map issues no
                // request for one.
                if (terrain_ref.textures[i].normalMap_asset != null && terrain_ref.textures[i].normalMap_asset.Length > 0)
                {
                    TerrainSplatsRequest ts_req = new TerrainSplatsRequest(terrain_ref, terrain_ref.textures[i].normalMap_asset, splats2[i], null);
                    AssetManager.Instance.LoadAsset(ts_req, null);
                }

                if (terrain_ref.textures[i].texture_asset != null && terrain_ref.textures[i].texture_asset.Length > 0)
                {
                    TerrainSplatsRequest ts_req = new TerrainSplatsRequest(terrain_ref, terrain_ref.textures[i].texture_asset, splats2[i],
                        i == terrain_ref.textures.Count - 1 ? splats2 : null);
                    AssetManager.Instance.LoadAsset(ts_req, null);
                }

            }

            
        }
    }

    /// <summary>
    /// Converts each stored detail to a DetailPrototype and requests its texture; the final
    /// detail's request carries the full array.
    /// </summary>
    private void LoadTerrainDetail(TerrainReference terrain_ref)
    {
        if (terrain_ref.details.Count > 0)
        {
            DetailPrototype[] details = new DetailPrototype[terrain_ref.details.Count];
            for (int i = 0; i < terrain_ref.details.Count; i++)
            {
                details[i] = TerrainDetails.ToDetailPrototype(terrain_ref.details[i]);
                
                TerrainDetailsRequest td_req = new TerrainDetailsRequest(terrain_ref, terrain_ref.details[i].prototypeTexture_asset, details[i],
                    i == terrain_ref.details.Count - 1 ? details : null);
                AssetManager.Instance.LoadAsset(td_req, null);
            }
            
        }
    }

    /// <summary>
    /// Releases the terrain's texture and normal map assets by name; it does not touch the
    /// terrain's installed prototypes.
    /// </summary>
    private void UnLoadTerrainTexture(TerrainReference terrain_ref)
    {
        if (terrain_ref.textures.Count > 0)
        {
            for (int i = 0; i < terrain_ref.textures.Count; i++)
            {
                AssetManager.Instance.UnLoadAsset(terrain_ref.textures[i].texture_asset, false);
                AssetManager.Instance.UnLoadAsset(terrain_ref.textures[i].normalMap_asset, false);
            }
        }
    }

    private void UnLoadTerrainDetail(TerrainReference terrain_ref)
    {
        if (terrain_ref.details.Count > 0)
        {
            for (int i = 0; i < terrain_ref.details.Count; i++)
            {
                AssetManager.Instance.UnLoadAsset(terrain_ref.details[i].prototypeTexture_asset, false);
            }
        }
    }

    /// <summary>
    /// Callback for the skybox material or one of its textures, matched by asset name.
    /// </summary>
    private class SkyboxRequest : IAssetEvent
    {
        MaterialReference skybox;

        public SkyboxRequest(MaterialReference skybox, string asset_name): base(asset_name) 
        {
            this.skybox = skybox;
        }

        public override bool OnAssetLoad(Asset asset)
        {
            // The material gets its shader by name from the stored reference.
            if (skybox.asset_name == asset.asset_name)
            {
                skybox.material = asset.main_asset as Material;
                skybox.material.shader = Shader.Find(skybox.shader);
            }

            for (int i = 0; i < skybox.textures_asset.Count; i++)
            {
                if (skybox.textures_asset[i] == asset.asset_name)
                {
                    Texture texture = asset.main_asset as Texture;
                    // A texture is applied only if the material has already arrived;
                    // textures_propertie[i] is the material property matching textures_asset[i].
                    if (skybox.material)
                    {
                        skybox.material.SetTexture(skybox.textures_propertie[i], texture);
                    }
                }
            }

            // Runs on every callback once the material exists, so each arriving texture reassigns
            // the skybox.
            if (skybox.material)
            {
                RenderSettings.skybox = skybox.material;
            }
            return true;
        }

        public override void OnAssetLoadFailed(string error)
        {
            
        }
    }

    /// <summary>
    /// Callback for one asset of one recorded object; the asset name is matched against every slot
    /// the object uses (materials, material textures, mesh colliders, mesh, skinned mesh, audio).
    /// Only the object's final request gets the completion callback.
    /// </summary>
    public class SceneAssetRequest : IAssetEvent
    {
        GameObjectAssetReference gameobject_ref;

        public SceneAssetRequest(GameObjectAssetReference gameobject_ref, string asset_name) : base(asset_name) 
        {
            this.gameobject_ref = gameobject_ref;
        }

        public GameObjectAssetReference GameobjectRef
        {
            get { return gameobject_ref; }
        }

        public bool is_last_in_gameobject = false;
        public bool is_last_in_batch = false;

        OnLoadLastDelegate on_load_last_callback;

        public void SetLoadCallBack(OnLoadLastDelegate on_load_last_callback)
        {
            this.on_load_last_callback = on_load_last_callback;

           
        }

        public void MarkLastInGameObject()
        {
            is_last_in_gameobject = true;
        }

        public void MarkLastInBatch()
        {
            is_last_in_batch = true;
        }

        public override bool OnAssetLoad(Asset asset)
        {
            Renderer renderer = gameobject_ref.gameObject.GetComponent<Renderer>();

            //load material
            Material material = null;
            // Stores the material in its reference, assigns its shader by name, and applies any
            // texture whose name matches to the property at the same index.
            for (int i = 0; i < gameobject_ref.sharedMaterial_refs.Count; i++) 
            {
                if (gameobject_ref.sharedMaterial_refs[i].asset_name == asset.asset_name)
                {
                    gameobject_ref.sharedMaterial_refs[i].material = asset.main_asset as Material;
                    material = gameobject_ref.sharedMaterial_refs[i].material;
                    material.shader = Shader.Find(gameobject_ref.sharedMaterial_refs[i].shader);
                }

                for (int j = 0; j < gameobject_ref.sharedMaterial_refs[i].textures_asset.Count; j++)
                {
                    if (gameobject_ref.sharedMaterial_refs[i].textures_asset[j] == asset.asset_name)
                    {
                        Texture texture = asset.main_asset as Texture;
                        // A texture that arrives before its material is not applied by this
                        // request.
                        if (gameobject_ref.sharedMaterial_refs[i].material)
                        {
                            gameobject_ref.sharedMaterial_refs[i].material.SetTexture(gameobject_ref.sharedMaterial_refs[i].textures_propertie[j], texture);
                        }
                    }
                }
            }

            if (material)
            {
                // The renderer's material array is set only once every material slot has loaded,
                // so a partial array is never assigned.
                int material_count = 0;
                for (int i = 0; i < gameobject_ref.sharedMaterial_refs.Count; i++)
                {
                    if (gameobject_ref.sharedMaterial_refs[i].material != null)
                    {
                        material_count++;
                    }
                }
                if (material_count == gameobject_ref.sharedMaterial_refs.Count)
                {
                    Material[] materials = new Material[gameobject_ref.sharedMaterial_refs.Count];
                    for (int i = 0; i < gameobject_ref.sharedMaterial_refs.Count; i++)
                    {
                        materials[i] = gameobject_ref.sharedMaterial_refs[i].material;
                    }

                    renderer.sharedMaterials = materials;
                    renderer.sharedMaterial = materials[0];
                }

                // Enabled when any material arrives, even if other material slots are still
                // loading.
                if (renderer) {
                    renderer.enabled = true;
                }
            }


            //load collider
            for (int i = 0; i < gameobject_ref.meshCollider_refs.Count; i++)
            {
                if (gameobject_ref.meshCollider_refs[i].asset_name == asset.asset_name)
                {
                    MeshColliderReference collider_ref = gameobject_ref.meshCollider_refs[i];
                    Mesh value = asset.main_asset as Mesh;
                    gameobject_ref.meshCollider_refs[i].collider.sharedMesh = value;
                    collider_ref.mesh = value;
                }
            }

            //load mesh
            if (gameobject_ref.mesh_ref != null && gameobject_ref.mesh_ref.asset_name == asset.asset_name)
            {
                    MeshReference mesh_ref = gameobject_ref.mesh_ref;
                    Mesh value = asset.main_asset as Mesh;
                    gameobject_ref.mesh_ref.filter.sharedMesh = value;
                    mesh_ref.mesh = value;

            }

            //load skinned mesh
            if (gameobject_ref.shinnedMesh_ref != null && gameobject_ref.shinnedMesh_ref.asset_name == asset.asset_name)
            {
                    SkinnedMeshReference mesh_ref = gameobject_ref.shinnedMesh_ref;
                    Mesh value = asset.main_asset as Mesh;
                    gameobject_ref.shinnedMesh_ref.renderer.sharedMesh = value;
                    mesh_ref.mesh = value;

            }

            //load audio source
            for (int i = 0; i < gameobject_ref.audio_refs.Count; i++)
            {
                if (gameobject_ref.audio_refs[i].asset_name == asset.asset_name)
                {
                    AudioReference audio_ref = gameobject_ref.audio_refs[i];
                    AudioClip value = asset.main_asset as AudioClip;
                    gameobject_ref.audio_refs[i].source.clip = value;
                    audio_ref.clip = value;
                    // The clip starts playing as soon as it loads.
                    gameobject_ref.audio_refs[i].source.Play();
                }
            }

            // Called on both success and failure, so an object's batch still completes when one of
            // its assets fails.
            if (on_load_last_callback != null)
            {
                on_load_last_callback(this);
            }
            return true;
        }

        public override void OnAssetLoadFailed(string error)
        {
            if (on_load_last_callback != null)
            {
                on_load_last_callback(this);
            }
        }

    }

    public delegate void OnLoadLastDelegate(SceneAssetRequest asset_req);

    /// <summary>
    /// Requests every asset of one object and marks it loaded at request time, not at completion.
    /// scene_req ends as the last request created, which is flagged as last for the object (and for
    /// the batch when asked) and given the completion callback.
    /// </summary>
    private void LoadGameObject(GameObjectAssetReference gameobject_ref, bool is_current_batch_last = false)
    {
        SceneAssetRequest scene_req = null;

        //load material
        for (int i = 0; i < gameobject_ref.sharedMaterial_refs.Count; i++)
        {
            scene_req = new SceneAssetRequest(gameobject_ref, gameobject_ref.sharedMaterial_refs[i].asset_name);
            AssetManager.Instance.LoadAsset(scene_req, null);
            for (int j = 0; j < gameobject_ref.sharedMaterial_refs[i].textures_asset.Count; j++)
            {
                scene_req = new SceneAssetRequest(gameobject_ref, gameobject_ref.sharedMaterial_refs[i].textures_asset[j]);
                AssetManager.Instance.LoadAsset(scene_req, null);
            }
        }

        //load collider
        for (int i = 0; i < gameobject_ref.meshCollider_refs.Count; i++)
        {
            scene_req = new SceneAssetRequest(gameobject_ref, gameobject_ref.meshCollider_refs[i].asset_name);
            AssetManager.Instance.LoadAsset(scene_req, null);
        }

        //load mesh
        if (gameobject_ref.mesh_ref != null && gameobject_ref.mesh_ref.filter != null)
        {
            scene_req = new SceneAssetRequest(gameobject_ref, gameobject_ref.mesh_ref.asset_name);
            AssetManager.Instance.LoadAsset(scene_req, null);
        }

        //load skinned mesh
        if (gameobject_ref.shinnedMesh_ref != null && gameobject_ref.shinnedMesh_ref.renderer != null)
        {
            scene_req = new SceneAssetRequest(gameobject_ref, gameobject_ref.shinnedMesh_ref.asset_name);
            AssetManager.Instance.LoadAsset(scene_req, null);
        }

        //load audio source
        for (int i = 0; i < gameobject_ref.audio_refs.Count; i++)
        {
            scene_req = new SceneAssetRequest(gameobject_ref, gameobject_ref.audio_refs[i].asset_name);
            AssetManager.Instance.LoadAsset(scene_req, null);
        }

        // An object with no assets still needs counting: a request with an empty name is built and
        // passed to the handler directly, so loaded_count and batch completion still advance.
        if (scene_req == null)
        {
            scene_req = new SceneAssetRequest(gameobject_ref, string.Empty);
            scene_req.MarkLastInGameObject();
            if (is_current_batch_last)
            {
                scene_req.MarkLastInBatch();
            }
            gameobject_ref.is_loaded = true;
            OnGameObjectRefAssetLoaded(scene_req);
            return;
        }

        scene_req.MarkLastInGameObject();

        if (is_current_batch_last)
        {
            scene_req.MarkLastInBatch();
        }

        scene_req.SetLoadCallBack(OnGameObjectRefAssetLoaded);

        gameobject_ref.is_loaded = true;
    }

    /// <summary>
    /// Clears each stored asset reference and releases it by name, hides the object's first
    /// renderer, then marks it unloaded so it can be requested again.
    /// </summary>
    private void UnLoadGameObject(GameObjectAssetReference gameobject_ref)
    {
        for (int i = 0; i < gameobject_ref.audio_refs.Count; i++)
        {
            gameobject_ref.audio_refs[i].Clear();
            AssetManager.Instance.UnLoadAsset(gameobject_ref.audio_refs[i].asset_name, false);
        }

        
        if (gameobject_ref.gameObject)
        {
            Renderer r = gameobject_ref.gameObject.GetComponent<Renderer>();
            if (r)
            {
                r.enabled = false;
            }
        }

        if (gameobject_ref.shinnedMesh_ref != null && gameobject_ref.shinnedMesh_ref.renderer != null)
        {
            gameobject_ref.shinnedMesh_ref.Clear();
            AssetManager.Instance.UnLoadAsset(gameobject_ref.shinnedMesh_ref.asset_name, false);
        }

        if (gameobject_ref.mesh_ref != null && gameobject_ref.mesh_ref.filter != null)
        {
            gameobject_ref.mesh_ref.Clear();
            AssetManager.Instance.UnLoadAsset(gameobject_ref.mesh_ref.asset_name, false);
        }

        for (int i = 0; i < gameobject_ref.meshCollider_refs.Count; i++)
        {
            gameobject_ref.meshCollider_refs[i].Clear();
            AssetManager.Instance.UnLoadAsset(gameobject_ref.meshCollider_refs[i].asset_name, false);
        }

        for (int i = 0; i < gameobject_ref.sharedMaterial_refs.Count; i++)
        {
            for (int j = 0; j < gameobject_ref.sharedMaterial_refs[i].textures_asset.Count; j++)
            {
                AssetManager.Instance.UnLoadAsset(gameobject_ref.sharedMaterial_refs[i].textures_asset[j], false);
            }
            AssetManager.Instance.UnLoadAsset(gameobject_ref.sharedMaterial_refs[i].asset_name, false);
        }

        gameobject_ref.is_loaded = false;
    }

    /// <summary>
    /// Releases every recorded object, whether or not it was loaded, then the terrain assets and
    /// the skybox.
    /// </summary>
    void OnDestroy()
    {
        for (int i = 0; i < original_scene_data.Count; i ++)
        {
            UnLoadGameObject(original_scene_data[i]);
        }

        if (terrain_ref_data != null && terrain_ref_data.Count > 0)
        {
            for (int i = 0; i < terrain_ref_data.Count; i++)
            {
                UnLoadTerrainDetail(terrain_ref_data[i]);
                UnLoadTerrainTexture(terrain_ref_data[i]);
            }
        }

        if (sky_box_data != null)
        {
            UnLoadSkybox(sky_box_data);
        }
    }

    /// <summary>
    /// Runs for an object's final request. It gives leaf, cutout and soft-edge transparent
    /// renderers a box collider and a new layer, then on the batch's final object applies static
    /// batching and marks the batch done.
    /// </summary>
    private void OnGameObjectRefAssetLoaded(SceneAssetRequest asset_req)
    {
         Renderer tempRenderer = null;
        
            Renderer[] renderers = asset_req.GameobjectRef.gameObject.GetComponents<Renderer>();
            if (renderers.Length > 0)
            {
                for (int n = 0; n < renderers.Length; n++)
                {
                    if (renderers[n].sharedMaterials == null)
                    {
                        continue;
                    }
                    for (int i = 0; i < renderers[n].sharedMaterials.Length; i++)
                    {

                        // Break leaves only the materials loop, so when several renderers match,
                        // the last matching one is used.
                        if (renderers[n].sharedMaterials[i].shader.name.Contains("Leaf") || renderers[n].sharedMaterials[i].shader.name.Contains("Cutoff")
                            || renderers[n].sharedMaterials[i].shader.name.Contains("TransparentSoftEdge"))//leaves, waterfalls
                        {
                            tempRenderer = renderers[n];
                            break;
                        }
                    }

                }
            }
            if (tempRenderer)
            {
                // A collider is added only once, sized to 90% of the mesh bounds.
                if (!tempRenderer.GetComponent<BoxCollider>())
                {
                    MeshFilter filter = tempRenderer.GetComponent<MeshFilter>();
                    if (filter)
                    {
                        BoxCollider collider = tempRenderer.gameObject.AddComponent<BoxCollider>();
                        collider.center = filter.mesh.bounds.center;
                        collider.size = filter.mesh.bounds.size * 0.9f;

                    }
                }

                tempRenderer.gameObject.layer = 1;
            }
        
        if (asset_req.is_last_in_batch)
        {
            List<GameObject> batch_gameobject_list = new List<GameObject>();

            // Covers every recorded object, loaded or not: isStatic is set from is_static, and the
            // static ones are combined.
            foreach (GameObjectAssetReference go_ref in original_scene_data)
            {
                if (go_ref.is_static)
                {
                    batch_gameobject_list.Add(go_ref.gameObject);
                }
                go_ref.gameObject.isStatic = go_ref.is_static;
            }
            if (batch_gameobject_list.Count > 0)
            {
                StaticBatchingUtility.Combine(batch_gameobject_list.ToArray(), null);
                batch_gameobject_list.Clear();
                batch_gameobject_list = null;

                // Runs only when something was combined.
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }

            is_done = true;
            if (is_first_batch)
            {
                is_first_batch = false;
                // Reported once, for the first batch that completes.
                Control.sceneManager.FinishSceneLoad();
            }
        }

        // Counted after the batch check, so the last object increments loaded_count after is_done
        // is already true.
        if (asset_req.is_last_in_gameobject)
        {
            loaded_count++;
        }
    }
}
