/*
 * Loads a binary layout from "Layout/" through ReadFile: the overall size, a table of rects keyed
 * by id, and a table of textures from "UI/" keyed by id. Rects are scaled by Utils.scaleX and
 * Utils.scaleY when auto is set and shifted by an offset, which can centre the layout. Replace
 * shifts all rects later, and Free or Free2 release the textures and rects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GUIResource
{
    public Dictionary<int, Rect> rects;
    public Dictionary<int, Texture2D> images;
    /// <summary>
    /// images2 and freeFlag are parallel arrays in file order; Load sets every flag to true.
    /// </summary>
    public Texture2D[] images2;
    public bool[] freeFlag;
    public float scale_x = 1.0f, scale_y = 1.0f;
    public int width, height;
    public float ox,oy;
    /// <summary>
    /// x and y are offsets in layout units; -1 in either centres the layout on the screen.
    /// </summary>
    public GUIResource(String file,bool auto=true,int x=0,int y=0)
    {    
		Load(file,auto,x,y);
    }
    
    private void Load(String file,bool auto,int ox, int oy)//读取GUI文件
    {
       	// Read order must match the file: width and height ints, a short rect count, then id, x,
       	// y, w and h ints per rect, then a short texture count and an id and a name per texture.
       	ReadFile fin = new ReadFile("Layout/"+file);
        width = fin.GetInt();
		height = fin.GetInt();
        int rect_count=fin.GetShort();
        rects = new Dictionary<int,Rect>();
		//是否需要自动缩放UI
		if(auto)
		{
	        // Scale(int,int) ignores its arguments and takes Utils.scaleX and Utils.scaleY;
	        // without auto both factors stay 1.
	        Scale(Screen.width,Screen.height);
		    width=(int)(width*scale_x);
	        height=(int)(height*scale_y);
		}
		
		//oy偏移设置
		if(ox==-1 || oy==-1)//用于处理全屏界面
		{
			// Integer division before the assignment: a screen 1920 wide with a scaled width of
			// 1601 gives ox 159, not 159.5.
			this.ox = (Screen.width-width)/2;
			this.oy = (Screen.height-height)/2;
		}
		else if(ox!=0 || oy!=0)//用于处理全屏界面
		{
			// When both offsets are 0, ox and oy keep their default of 0.
			this.ox = ox*scale_x;
			this.oy = oy*scale_y;
		}
		
        for(int i=0;i<rect_count;i++)
        {
            int n=fin.GetInt();            
            int rx=fin.GetInt();
            int ry=fin.GetInt();
            int rw=fin.GetInt();
            int rh=fin.GetInt();
            // E.g. rx 10 with scale_x 1.5 and ox 160 gives x 175.
            rects[n]=new Rect(rx*scale_x+this.ox,ry*scale_y+this.oy,rw*scale_x,rh*scale_y);
        }
        int texture_count=fin.GetShort();
        images=new Dictionary<int, Texture2D>();
        images2 = new Texture2D[texture_count];
        freeFlag = new bool[texture_count];
		
        for(int i=0;i<texture_count;i++)
        {
            int n=fin.GetInt();
            string texture_file=fin.GetString();
            images2[i]=(Texture2D)Resources.Load("UI/"+texture_file, typeof(Texture2D));
            freeFlag[i]=true;
            // A repeated texture id overwrites the dictionary entry, but both textures stay in
            // images2.
            images[n]=images2[i];
			
        }
        fin.Close();
        fin=null;
    }
	
	/// <summary>
	/// Only sets the factors; already loaded rects are not rescaled, though later Replace calls use
	/// the new values.
	/// </summary>
	public void Scale(float x, float y)//按照设备比例缩放UI
    {
        scale_x = x;
        scale_y = y;
		this.Action();
    }
    public void Scale(int screenw,int screenh)
    {
			scale_x = Utils.scaleX;
			scale_y = Utils.scaleY;	
    }
	public void GetScale(out float x,out float y)//取得缩放比例
    {
        x = scale_x;
        y = scale_y;
    }
    
	private void Action()
    {
    }

    public void Replace(bool ok, float x, float y)//使某个GUI平移，主要用来设定自动缩放
    {
        float scale_dx = 0.0f;
        float scale_dy = 0.0f;
        if (ok)
        {
            scale_dx = scale_x;
            scale_dy = scale_y;
        }else
        {
            scale_dx = 1.0f;
            scale_dy = 1.0f;
        }
        // Keys are copied first because the dictionary cannot be written while its Keys are
        // enumerated.
        int[] iKey = new int[rects.Count];
        int iIndex = 0;
        foreach (int i in rects.Keys)
        {
            iKey[iIndex++] = i;
        }
        for (int i = 0; i < iKey.Length; ++i)
        {
            Rect rect = rects[iKey[i]];
            // With ok the shift is scaled, e.g. x 10 at scale_x 1.5 moves every rect 15 to the
            // right; without ok it is moved by x as given.
            rect.x += x * scale_dx;
            rect.y += y * scale_dy;
            rects[iKey[i]] = new Rect(rect.x, rect.y, rect.width, rect.height);
        }
    }

    public void Free()
    {
        // Unloads flagged textures; afterwards images and images2 are null, so a second Free or
        // any read of images throws, while rects stays as an empty dictionary.
        for (int i = 0; i < images2.Length; i++)
        {
            if (freeFlag[i])
            {
                Resources.UnloadAsset(images2[i]);
                images2[i] = null;
            }
        }
        images2 = null;
        images.Clear();
        images = null;
        rects.Clear();
    }
	
	public void Free2()
    {
        // Same as Free but without UnloadAsset: only the references are dropped.
        for (int i = 0; i < images2.Length; i++)
        {
        	if (freeFlag[i])
			{
            	images2[i] = null;
			}
        }
        images2 = null;
        images.Clear();
        images = null;
        rects.Clear();
    }
}
