/*
 * A daily-login reward record: day, award strings, icon path and loaded texture.
 */
using UnityEngine;

public class EveryLoginData {
    public int id;
    public int iDay;
    public string strAward;
    public string strAwardToValue;
    public string strIcon;
    public Texture2D icon;
    public string strContent;
    public int type;//1为连续登录2为累计登录
}
