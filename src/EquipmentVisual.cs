/*
 * An equipment display record: slot, model, level, bone name, attached effect with its chance, and
 * a size scale that defaults to 1.
 */
using UnityEngine;

public class EquipmentVisual {
    public EEquipmentPos pos;        //装备部位
    public string strModel;          //装备模型
    public int iLevel;               //等级
    public string strBones;          //挂载在骨骼名
    public Effect effect;            //效果
    public float fEffectPro;         //效果触发概率
    public float fSize = 1.0f;
	
    public static EquipmentVisual Clone(EquipmentVisual visual)
    {
        if (visual == null)
        {
            return null;
        }
        EquipmentVisual ev = new EquipmentVisual();
        ev.iLevel = visual.iLevel;
        ev.strModel = visual.strModel;
        ev.pos = visual.pos;
        ev.strBones = visual.strBones;
        // The effect is shared by reference rather than cloned, so changes to it show on both
        // copies.
        ev.effect = visual.effect;
        ev.fEffectPro = visual.fEffectPro;
        ev.fSize = visual.fSize;
        
        return ev;
    }
}
