/*
 * Shows a GameObject in a UI rectangle through its own camera, either through a viewport on screen
 * or through a 512×512 RenderTexture. Each instance gets an x offset of id × 200, where its
 * camera, background plane and model are placed, so several views do not overlap. The model's
 * renderers are moved to the model-UI layer, which the main camera stops drawing while any view
 * exists. Update turns horizontal mouse drags into rotation. Free, or SetModel with a new object,
 * restores the old model's layers, position and rotation.
 */
using UnityEngine;

public class ModelView
{
	/// <summary>
	/// Count of live views. Only when it drops to zero in Free is the model-UI layer shown again on
	/// the main camera.
	/// </summary>
	private static int InstanceCount = 0;
	private static int NextInstanceID = 0;
	private int currInstaceID = 0;
	
	private ViewMode viewMode = ViewMode.ViewPortMode;
	private RenderTexture renderTarget = null;
	public RenderTexture RenderTarget{get{return renderTarget;}}
	private Camera viewCamera = null;
	private GameObject modelObject = null;
	private Renderer[] renderers = null;
	private int[] layers = null;
	private Rect viewRect;
	private GameObject cameraObject = new GameObject("ModelViewCamera");
	private Vector3 modelPosition = Vector3.zero;
	private Quaternion modelRotation = Quaternion.identity;
	private bool bMouseDown = false;
	
	private Vector3 lastMousePos = Vector3.zero;
	private float fRotY = 0.0f;
	
	private float model_posZ = 5.5f;
	private float model_posY = 0.5f;
	
	private GameObject backGroundPlane = null;
	private static Texture2D backGroundTexture = null;
	
	public ModelView(Rect screenRect,GameObject gameObject,float model_y = 0.5f,float modelDistance = 5.5f, ViewMode viewMode = ViewMode.ViewPortMode)
	{
		// The id never repeats, so a new view never shares an offset with one still alive.
		currInstaceID = NextInstanceID++;
		InstanceCount++;
		
		this.viewMode = viewMode;
		
		// Falls back to viewport mode when render textures or the default format are not
		// supported.
		if(this.viewMode == ViewMode.RenderBufferMode)
		{
			if(!SystemInfo.supportsRenderTextures || !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.Default))
			{
				this.viewMode = ViewMode.ViewPortMode;
			}
		}
		
		model_posY = model_y;
		model_posZ = modelDistance;
		
		// SetScreenRect must run before LoadBackGround, which reads viewRect to size the plane.
		SetScreenRect(screenRect);
		LoadBackGround();
		SetModel(gameObject, model_posY, model_posZ);
		
		// & 31 keeps the shift within an int's 32 bits.
		Control.sceneManager.mainCamera.cullingMask &= ~(1 << (Config.LAYER_MODELUI & 31));
		
		if(Config.isDisableShowName == false){
			Config.isDisableShowName = true;
		}
	}
	
	public void Update()
	{
		// In render-texture mode, the main camera is switched back on if something disabled it.
		if(viewMode == ViewMode.RenderBufferMode && Control.sceneManager.mainCamera && !Control.sceneManager.mainCamera.enabled)
		{
			Control.sceneManager.mainCamera.enabled = true;
		}
		
		if(!modelObject)
		{
			return;
		}
		
		if(Input.GetMouseButtonDown(0))
		{
			// viewRect uses a top-left origin, so mouse y is flipped; only presses that start
			// inside the rect begin a drag.
			if(viewRect.Contains(new Vector2(Input.mousePosition.x,Screen.height-Input.mousePosition.y)))
			{
				lastMousePos = Input.mousePosition;
				bMouseDown = true;
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			bMouseDown = false;
		}
		
		if(bMouseDown)
		{
			// One pixel is one degree: dragging 10 px left adds 10° of yaw.
			fRotY += lastMousePos.x - Input.mousePosition.x;
			
			modelObject.transform.rotation = Quaternion.Euler(0,fRotY,0);
			
			lastMousePos = Input.mousePosition;
		}
	}
	
	public void SetScreenRect(Rect screenRect)
	{
		if(viewCamera == null)
		{
			// The camera component is created once and reused on later calls.
			viewCamera = cameraObject.AddComponent<Camera>();
		}
		
		viewCamera.backgroundColor = Color.clear;
		
		if(Camera.main)
		{
			Camera.main.cullingMask &= ~(1 << (Config.LAYER_MODELUI & 31));
			
			viewCamera.depth = Camera.main.depth;
			
			viewCamera.backgroundColor = Color.clear;
			viewCamera.renderingPath = RenderingPath.UsePlayerSettings;
		}
		
		// The camera sits at z = 2 facing −z, so a model placed at z = −5.5 is 7.5 units in front
		// of it, with the background at −100 behind.
		cameraObject.transform.position = new Vector3(currInstaceID*200f,2.0f,2.0f);
		cameraObject.transform.rotation = Quaternion.Euler(0,180,0);

		viewCamera.cullingMask = 1 << Config.LAYER_MODELUI;
		
		if(viewMode == ViewMode.RenderBufferMode)
		{
			// Each call in this mode makes a new texture. The camera's aspect comes from the rect,
			// not from the square texture.
			renderTarget = new RenderTexture(512,512,16,RenderTextureFormat.Default);
			renderTarget.Create();
			viewCamera.hdr = false;
			viewCamera.aspect = screenRect.width/screenRect.height;
			viewCamera.targetTexture = renderTarget;
		}
		else
		{
			// Converts the top-left rect to the camera's bottom-left pixel rect; with a screen
			// height of 720 and a rect at y 100 with height 300, the y is 320.
			viewCamera.pixelRect = new Rect(screenRect.x,Screen.height-screenRect.y - screenRect.height,screenRect.width,screenRect.height);
		}
		
		this.viewRect = screenRect;
	}
	
	public void LoadBackGround()
	{
		backGroundPlane = GameObject.CreatePrimitive(PrimitiveType.Plane);
		backGroundPlane.transform.position = new Vector3(currInstaceID*200f,2f,-100f);
		// The plane's width scales with the rect's aspect ratio; it reads viewRect, so
		// SetScreenRect must have run first.
		float scaleX = viewRect.width/viewRect.height;
		scaleX *= 14.925374f;
		backGroundPlane.transform.localScale = new Vector3(scaleX,1,14.925374f);

		backGroundPlane.transform.rotation = Quaternion.Euler(90,0,0);
		backGroundPlane.layer = Config.LAYER_MODELUI;

		// The texture is static, loaded once and shared by every view.
		if(backGroundTexture==null)
		{
			backGroundTexture =  Resources.Load("UI/modelView",typeof(Texture2D)) as Texture2D;
		}
		backGroundPlane.renderer.material.mainTexture = backGroundTexture;
		backGroundPlane.renderer.material.shader = Shader.Find("TalraLia/UI Effect/ModelView BG");
	}

	public void Show()
	{
		if(viewCamera)
		{
			viewCamera.enabled = true;
		}
		if(Config.isDisableShowName == false){
			Config.isDisableShowName = true;
		}
	}
	
	public void Hide()
	{
		if(viewCamera)
		{
			viewCamera.enabled = false;
		}

		// Clears the flag without checking other open views.
		Config.isDisableShowName = false;
	}
	
	public void SetModel(GameObject gameObject,float y = 0.5f, float z = 5.5f, float x = 0)
	{
		if(!gameObject)
		{
			return;
		}
		
		// Gives the previous model back its layers and its original position and rotation before
		// the new one is taken.
		if(modelObject)
		{
			ResetGameObjectLayer();
			modelObject.transform.position = modelPosition;
			modelObject.transform.rotation = modelRotation;
		}
		
		model_posY = y;
		model_posZ = z;
		
		// Stores the original transform so Free or the next SetModel can put the object back.
		modelPosition = gameObject.transform.position;
		modelRotation = gameObject.transform.rotation;
		
		modelObject = gameObject;
		// The NavMeshAgent is destroyed and not restored later.
		NavMeshAgent nav = modelObject.GetComponent<NavMeshAgent>();
		if(nav != null){
			GameObject.Destroy(nav);
		}

		modelObject.transform.position = new Vector3(x+currInstaceID*200f,model_posY,-model_posZ);
		
		modelObject.transform.rotation = Quaternion.identity;
		
		
		SetGameObjectLayer(modelObject,Config.LAYER_MODELUI);
	}
	
	
	/// <summary>
	/// 更新模型到View层
	/// </summary>
	public void UpdateToView()
	{
		// Run again after the model's children change, so renderers added since SetModel are moved
		// to the view layer too.
		ResetGameObjectLayer();
		SetGameObjectLayer(modelObject,Config.LAYER_MODELUI);
	}

	private void SetGameObjectLayer(GameObject gameObject,int layer)
	{
		if(gameObject == null)
		{
			return;
		}
		
		
		// Only objects that have a Renderer are moved. Their old layers are stored in a parallel
		// array for ResetGameObjectLayer.
		renderers = gameObject.GetComponentsInChildren<Renderer>();
		layers = new int[renderers.Length];
		for(int i=0;i<renderers.Length;++i)
		{
			layers[i] = renderers[i].gameObject.layer;
			renderers[i].gameObject.layer = layer;
		}
		
	}
	
	private void ResetGameObjectLayer()
	{
		if(renderers != null)
		{
			for(int i=0;i<renderers.Length;++i)
			{
				// Skips renderers destroyed since they were recorded.
				if(renderers[i])
				{
					renderers[i].gameObject.layer = layers[i];
				}
			}
		}
	}
	
	public void Free()
	{
		InstanceCount--;
		if(InstanceCount <= 0 && Control.sceneManager.mainCamera != null)
		{
			// The main camera gets the layer back only when no view is left.
			Control.sceneManager.mainCamera.cullingMask |= 1 << (Config.LAYER_MODELUI & 31);
		}
		
		if(backGroundPlane)
		{
			GameObject.DestroyImmediate(backGroundPlane);
		}
		
		if(renderTarget)
		{
			renderTarget.DiscardContents();
			renderTarget.Release();
			GameObject.DestroyImmediate(renderTarget);
		}
		
		GameObject.DestroyImmediate (cameraObject);
		
		// Layers are restored even if the model itself is gone; the transform is restored only
		// while it still exists.
		ResetGameObjectLayer();
		
		Config.isDisableShowName = false;
		
		if(!modelObject)
		{
			return;
		}
		
		modelObject.transform.position = modelPosition;
		modelObject.transform.rotation = modelRotation;
	}
}
