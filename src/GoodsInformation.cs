using System;
using UnityEngine;
/// <summary>
/// 금화 판매 단위 정보를  Class로 정의
/// </summary>
public class GoodsInformation
{
	public enum Type
	{
		Special  = 0,	// 다이아몬드
		Gold     	,	// 금화 
		BlackSoul	,	// 혼석 
		RedSoul		,	// 뉴비혼석 
		Cash		,	// 캐쉬
	}
	
	//GoodsInformation
	public 	int 		Quantity;
	/// <summary>
	/// Price is a float so cash prices can carry fractions, while gold and soul prices stay whole.
	/// </summary>
	public 	float 		Price;	
	public 	int 		Discount;
	public 	int 		Bonus;
	
	//param
	public 	Type 		GoodsType 		= Type.Gold;
	/// <summary>
	/// Currency paid, which may differ from the currency of GoodsType.
	/// </summary>
	public  Type 		PriceType	 	= Type.Gold;
	
	
	//! 금화 판매 단위 정보를 Class로 생성 
	public GoodsInformation (Type gt, int qu, Type pt, float pr, int dis, int bo)
	{
		GoodsType	= gt;
		Quantity 	= qu;		
		PriceType 	= pt;
		Price 		= pr;	
		Discount 	= dis;
		Bonus 		= bo;
	}
}
