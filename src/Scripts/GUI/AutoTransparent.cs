/*
 * Fades a renderer's materials in or out by driving the alpha of their color each frame, then
 * restores the original look and removes itself. The first Fade call switches every material to a
 * transparent diffuse shader and saves the old shaders and colors. Later calls only change
 * direction and start alpha, plus duration with the second overload. Update raises or lowers the
 * alpha by elapsed time over m_fTime seconds. Once the alpha passes the end of its range, Update
 * puts back the saved shaders and colors, hides the renderer after a fade-out, and destroys the
 * component.
 */
using UnityEngine;

public class AutoTransparent : MonoBehaviour 
{
	private Shader[] m_OldShaders;
	private Color[] m_OldColor;
	private bool[] m_bHasColor;
	/// <summary>
	/// Current alpha; it rises toward 1 when fading in and falls toward 0 when fading out.
	/// </summary>
	private float m_Transparency = 0.3f;
	/// <summary>
	/// Seconds for a full 0-to-1 change; with 1 at 30 frames per second, each frame moves the alpha
	/// by about 0.033.
	/// </summary>
	private float m_fTime = 1.0f;
	private bool bFadein = true;
	
	public void Fade(bool bIn)
	{
		if(m_OldShaders == null)
		{
			m_OldShaders = new Shader[renderer.materials.Length];
			m_OldColor = new Color[renderer.materials.Length];
			m_bHasColor = new bool[renderer.materials.Length];
			for(int i = 0; i < renderer.materials.Length; i++)
			{
				m_OldShaders[i] = renderer.materials[i].shader;
				m_bHasColor[i] = renderer.materials[i].HasProperty("_Color");
				if(m_bHasColor[i])
				{
					m_OldColor[i] = renderer.materials[i].color;
				}
				renderer.materials[i].shader = Shader.Find ("Transparent/Diffuse");
				if(m_bHasColor[i])
				{
					renderer.materials[i].color = m_OldColor[i];
				}
			}
		}
		if(bIn)
		{
			m_Transparency = 0;
		}
		else
		{
			m_Transparency = 0.9f;
		}
		bFadein = bIn;
	}
	
	public void Fade(bool bIn,float transparency,float fTime)
	{
		if(m_OldShaders == null)
		{
			m_OldShaders = new Shader[renderer.materials.Length];
			m_OldColor = new Color[renderer.materials.Length];
			m_bHasColor = new bool[renderer.materials.Length];
			for(int i = 0; i < renderer.materials.Length; i++)
			{
				m_OldShaders[i] = renderer.materials[i].shader;
				m_bHasColor[i] = renderer.materials[i].HasProperty("_Color");
				if(m_bHasColor[i])
				{
					m_OldColor[i] = renderer.materials[i].color;
				}
				renderer.materials[i].shader = Shader.Find ("Transparent/Diffuse");
				if(m_bHasColor[i])
				{
					renderer.materials[i].color = m_OldColor[i];
				}
			}
		}
		if(bIn)
		{
			m_Transparency = transparency;
		}
		else
		{
			m_Transparency = transparency;
		}
		bFadein = bIn;
		m_fTime = fTime;
	}
	
	void Update()
	{
		if(bFadein)
		{
			// Fading in switches the renderer on every frame, undoing any earlier hide.
			renderer.enabled = true;
			if(m_Transparency < 1f)
			{
				for(int i = 0; i < renderer.materials.Length; i++)
				{
					Color c = renderer.materials[i].color;
					c.a = m_Transparency;
					renderer.materials[i].color = c;
				}
			}
			else
			{
				for(int i = 0; i < renderer.materials.Length; i++)
				{
					renderer.materials[i].shader = m_OldShaders[i];
					if(m_bHasColor[i])
					{
						renderer.materials[i].color = m_OldColor[i];
					}
				}
				Destroy(this);
			}
			// The alpha is written before it moves, so the restore runs on the first frame after
			// it reaches 1, or 0 when fading out.
			m_Transparency += Time.deltaTime/m_fTime;
		}
		else
		{
			if(m_Transparency > 0)
			{
				for(int i = 0; i < renderer.materials.Length; i++)
				{
					Color c = renderer.materials[i].color;
					c.a = m_Transparency;
					renderer.materials[i].color = c;
				}
			}
			else
			{
				for(int i = 0; i < renderer.materials.Length; i++)
				{
					renderer.materials[i].shader = m_OldShaders[i];
					if(m_bHasColor[i])
					{
						renderer.materials[i].color = m_OldColor[i];
					}
				}
				renderer.enabled = false;
				Destroy(this);
			}
			m_Transparency -= Time.deltaTime/m_fTime;
		}
	}
}
