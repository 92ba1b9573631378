/*
 * Chooses the store item a pay point offers, rotating through its listed store IDs, and saves
 * every pay point's counters to PlayerPrefs whenever one is chosen.
 */
using System.Text;
using System;
using UnityEngine;
using System.Collections.Generic;

public class PayScene
{
	public int sceneId;
	public int type;
	public string payType;
	public bool isSwith;
	public int iOneDay;
	public int iCount;
	public int iNowDay;
	public int iNowCount;
	public int iWheelPay;//轮询标记
	
	//返回值代表计费道具ID
 	public static int CalculatePay(PayScene pay,bool isThreeOpen = false)
	{
		if(isThreeOpen && !MainIntoGUI.CalCurCrossing(2102))//需要开启三个英雄功能
		{
			return -1;
		}
		// A limit of 0 disables that check.
		if(pay.iOneDay <= pay.iNowDay && pay.iOneDay != 0)
		{
			return -1;
		}
		if(pay.iCount <= pay.iNowCount && pay.iCount != 0)
		{
			return -1;
		}
		if(!pay.isSwith)
		{
			return -1;
		}
		//获取计费点对应的商店数量
		string[] store = pay.payType.Split('|');
		
		
		List<StoreData> storeList = new List<StoreData>();
		for(int i = 0;i < store.Length;i++)
		{
			try
			{
				// Unparsable IDs are logged and skipped, as are missing items and one-time items
				// already bought.
				StoreData storeData = StoreGUI.GetStoreDataById(int.Parse(store[i]));
				if(storeData == null)
				{
					continue;
				}
				if(storeData.isOne && storeData.iCurrBuyTime > 0)
				{
					continue;
				}
				storeList.Add(storeData);
			}
			catch(Exception e)
			{
				Debuger.Log(e.ToString());
			}
		}
		
		// If no item survives filtering, this loop never runs and -1 is returned.
		for(int i = 0;i < storeList.Count;i++)
		{
			// iWheelPay wraps to 0 at the filtered list size; with 3 items and iWheelPay 3, item 0
			// is picked.
			if(pay.iWheelPay >= storeList.Count)
			{
				pay.iWheelPay = 0;
			}
			if(pay.iWheelPay == i)
			{
				pay.iWheelPay++;
				if(pay.iWheelPay == store.Length)
				{
					pay.iWheelPay = 0;
				}
				pay.iNowDay++;
				pay.iNowCount++;
				StringBuilder sb = new StringBuilder();
				StringBuilder sbCount = new StringBuilder();
				foreach(PayScene payScene in MainIntoGUI.payscene.Values)
				{
					// The key packs sceneId into the high 32 bits and adds type; sceneId 1, type 2
					// gives 4294967298.
					long id = ((long)payScene.sceneId<<32)+(long)payScene.type;
		            sb.Append(id+","+payScene.iNowDay+"|");
					sbCount.Append(id+","+payScene.iNowCount+"|");
		        }
				
				string ddd = sb.ToString().Substring(0,sb.Length-1);
				string ccc = sbCount.ToString().Substring(0,sbCount.Length-1);
	            PlayerPrefs.SetString("pay_oneday", ddd);
				PlayerPrefs.SetString("pay_count", ccc);
				
				return storeList[i].id;
			}
		}
		
		return -1;
	}
}
