using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using System;

/// <summary>
/// The goods shop: red soul packs for money through the store, the beginner pack as the special
/// offer, and gold and black soul packs exchanged for red souls (through the server when signed in).
/// </summary>
public class GoodsShopPanelManager : MonoBehaviour,IStoreListener
{
	#region Field plus set/get
	
	// In-App items (Only BattleKingdom)
	public const string productId1 = "bw_sp_000"   		;	//30.000 gold/soul/red	-	Begginer's Pack.
	public const string productId2 = "bw_sp_001"   		;	//not in game.
	public const string productId3 = "bw_redsoul_000"		;	//1500 red soul
	public const string productId4 = "bw_redsoul_001"   	;	//700 red soul
	public const string productId5 = "bw_redsoul_002"   	;	//390 red soul
	public const string productId6 = "bw_redsoul_003"     ;	//120 red soul
	public const string productId7 = "bw_redsoul_004"  	;	//55 red soul
	public const string productId8 = "bw_redsoul_005"  	;	//10 red soul
	
	private IStoreController storeController;          // The store controller.
	private IExtensionProvider extensionProvider;      // The store-specific Purchasing subsystems.
	
	private PopupManager _popupManager							;
	private List<UIButton> _buyButtonList						;
	private int _currentPage				= 1					;
	private UIButton _backButton										;
	private UIButton _nextButton										;
	private UILabel _pageLabel											;
	private List<GoodsInformation> _redSoulInformationList 
							= new List<GoodsInformation>()		;
	private List<GoodsInformation> _goldInformationList
							= new List<GoodsInformation>()		;
	private List<GoodsInformation> _blackSoulInformationList
							= new List<GoodsInformation>()		;
	private List<GoodsInformation> _specialInformationList
							= new List<GoodsInformation>()		;
	private List<GoodsInformation> _goodsInformationList			;
	private GoodsType _goodsType									;
	private CurrentScene _currentScene								;
		
	private int _selectIndex										;
	
	private GameObject _progressObject								;
	
	#endregion
	
	#region Life Cycle
	
	void Awake() 
	{
		InitializePurchasing()											;
		
		_buyButtonList = new List<UIButton>()							;
		_redSoulInformationList.Clear()									;
		_redSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.RedSoul, 1500, GoodsInformation.Type.Cash, 99.99f, 0 /*Not Using*/, 125))	;
		_redSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.RedSoul, 700, GoodsInformation.Type.Cash, 49.99f, 0 /*Not Using*/, 120))	;
		_redSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.RedSoul, 390, GoodsInformation.Type.Cash, 29.99f, 0 /*Not Using*/, 115))	;
		_redSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.RedSoul, 120, GoodsInformation.Type.Cash, 9.99f, 0 /*Not Using*/, 110))	;
		_redSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.RedSoul, 55, GoodsInformation.Type.Cash, 5.99f, 0 /*Not Using*/, 105))		;
		_redSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.RedSoul, 10, GoodsInformation.Type.Cash, 0.99f, 0 /*Not Using*/, 100))		;
		_specialInformationList.Add(new GoodsInformation(GoodsInformation.Type.Special, 1, GoodsInformation.Type.Cash, 9.99f, 0, 0))						;
		
		// Gold and black soul packs in the order of the server's exchange types g1..g6 and b1..b6.
		int[] exchangeQuantity = {1000, 5500, 12000, 25000, 65000, 140000}												;
		int[] exchangePrice = {10, 50, 100, 200, 500, 1000}																;
		for(int i = 0;i<exchangePrice.Length;i++)
		{
			_goldInformationList.Add(new GoodsInformation(GoodsInformation.Type.Gold, exchangeQuantity[i], GoodsInformation.Type.RedSoul, exchangePrice[i], 0, 0))		;
			_blackSoulInformationList.Add(new GoodsInformation(GoodsInformation.Type.BlackSoul, exchangeQuantity[i] / 2, GoodsInformation.Type.RedSoul, exchangePrice[i], 0, 0))	;
		}
		
		for(int i = 0;i<6;i++)
		{
			string buyButtonName = "ButtonBuy"+i						;
			_buyButtonList.Add((transform.FindChild(buyButtonName)).GetComponent<UIButton>())		;
		}
		
		for(int j = 0;j<_buyButtonList.Count;j++)
		{
			UIEventListener.Get(_buyButtonList[j].gameObject).onClick+=ProcessBuyButton								;
		}
		
		_backButton = (transform.FindChild("ButtonBack")).GetComponent<UIButton>()									;
		_nextButton = (transform.FindChild("ButtonNext")).GetComponent<UIButton>()									;
		_pageLabel = (transform.FindChild("Label (ListPage)")).GetComponent<UILabel>()								;
		
		_progressObject = (transform.FindChild("Progress")).gameObject												;
		
		UIEventListener.Get(_backButton.gameObject).onClick+=ProcessBackButton										;
		UIEventListener.Get(_nextButton.gameObject).onClick+=ProcessNextButton										;
		UIEventListener.Get((transform.FindChild("ButtonCancel")).gameObject).onClick+=ProcessCancelButton			;
	}

	// Use this for initialization
	void Start () 
	{
	}
	
	/// <summary>
	/// Handling game shop panel activating.
	/// </summary>
	/// <param name="goodsType"> The goods to sell</param>
	/// <param name="popupManager"> Parent Popup Manager</param>
	/// <param name="currentScene"> The scene whose labels a purchase redraws</param>
	public void Open(GoodsType goodsType, PopupManager popupManager, CurrentScene currentScene)
	{
		_popupManager = popupManager                                                                                ;
		_goodsType = goodsType																						;
		_currentScene = currentScene																				;
		
		if(_goodsType == GoodsType.Gold)
			_goodsInformationList = _goldInformationList															;
		else if(_goodsType == GoodsType.BlackSoul)
			_goodsInformationList = _blackSoulInformationList														;
		else if(_goodsType == GoodsType.PopupSpecial)
			_goodsInformationList = _specialInformationList															;
		else
			_goodsInformationList = _redSoulInformationList															;
		
		for(int j = 0;j<_goodsInformationList.Count;j++)
		{
			GoodsInformation goods = _goodsInformationList[j]														;
			((_buyButtonList[j].transform.FindChild("Label (Amount)")).GetComponent<UILabel>()).text = "x"+goods.Quantity.ToString("n0");
			// Red soul packs show the store's price text; the others their price.
			if(goods.GoodsType == GoodsInformation.Type.RedSoul)
				((_buyButtonList[j].transform.FindChild("Label (Price)")).GetComponent<UILabel>()).text = "[f0ebdc]"+ScriptManager.Instance.GetLabel(120+j);
			else if(goods.PriceType == GoodsInformation.Type.Cash)
				((_buyButtonList[j].transform.FindChild("Label (Price)")).GetComponent<UILabel>()).text = "[f0ebdc]$ "+goods.Price.ToString();
			else
				((_buyButtonList[j].transform.FindChild("Label (Price)")).GetComponent<UILabel>()).text = "[f0ebdc]"+goods.Price.ToString("n0");
			((_buyButtonList[j].transform.FindChild("Label_Buy")).GetComponent<UILabel>()).text = ScriptManager.Instance.GetLabel(93);
		}
		
		(_backButton).gameObject.SetActive(false)																	;
		(_nextButton).gameObject.SetActive(_goodsInformationList.Count > 3)											;
		
		for(int i = 0;i<6;i++)
		{
			(_buyButtonList[i]).gameObject.SetActive(i < 3 && i < _goodsInformationList.Count)						;
		}
		
		_currentPage = 1																							;
		_pageLabel.text = _goodsInformationList.Count > 3 ? "[f0ebdc]"+_currentPage+" / 2" : string.Empty			;
		GameInformationStorage.GetSharedInstance().SetPayMent(true)													;
		this.gameObject.SetActive(true)                                                                             ;
	}
	
	/// <summary>
	/// Handling game shop panel deactivating
	/// </summary>
	public void Close()
	{
		GameInformationStorage.GetSharedInstance().SetPayMent(false)												;
		this.gameObject.SetActive(false)                                                                            ;
	}
	
	/// <summary>
	/// Handling 'Back' button action.
	/// </summary>
	/// <param name="sender">Game component</param>
	void ProcessBackButton(GameObject sender)
	{
		if(_currentPage == 2)
		{
			for(int i = 0;i<6;i++)
			{
				if(i < 3)
				{
					(_buyButtonList[i]).gameObject.SetActive(true)													;
				}
				else
				{
					(_buyButtonList[i]).gameObject.SetActive(false)													;
				}
			}
			_currentPage--																							;
			_pageLabel.text = "[f0ebdc]1 / 2"																		;
		}
		
		(_backButton).gameObject.SetActive(false)																	;
		(_nextButton).gameObject.SetActive(true)																	;
	}
	
	/// <summary>
	/// Handling 'Next' button action.
	/// </summary>
	/// <param name="sender">Game component</param>
	void ProcessNextButton(GameObject sender)
	{
		if(_currentPage == 1)
		{
			for(int i = 0;i<6;i++)
			{
				if(i < 3)
				{
					(_buyButtonList[i]).gameObject.SetActive(false)													;
				}
				else
				{
					(_buyButtonList[i]).gameObject.SetActive(true)													;
				}
			}
			_currentPage++																							;
			_pageLabel.text = "[f0ebdc]2 / 2"																		;
		}
		
		(_backButton).gameObject.SetActive(true)																	;
		(_nextButton).gameObject.SetActive(false)																	;
	}
	
	void ProcessCancelButton(GameObject sender)
	{
		Close()																										;
	}
	
	void ProcessBuyButton(GameObject sender)
	{
		AudioManager.GetSharedInstance().PlaySoundWithName("button")												;
		
		_selectIndex = int.Parse(((sender).name).Substring(9))														;
		GoodsInformation goods = _goodsInformationList[_selectIndex]												;
		if(goods.PriceType == GoodsInformation.Type.Cash)
		{
			_popupManager.SetPopupType(PopupManager.PopupType.BuyRedSoul,BuyRedSoul,goods.Quantity.ToString("n0"),"$ "+goods.Price.ToString(),null,null,null)																;
		}
		else if(GameInformationStorage.GetSharedInstance().IsHaveRedSoul((int)goods.Price))
		{
			_popupManager.SetPopupType(PopupManager.PopupType.BuyItemForRedSoul,ExchangeGoods,goods.Price.ToString("n0"),goods.Quantity.ToString("n0"),null,null,null)	;
		}
		else
		{
			_popupManager.SetPopupType(PopupManager.PopupType.EnoughRedSoul,OpenRedSoulShop,string.Empty,string.Empty,null,null,null)	;
		}
	}
	
	void BuyRedSoul(object obj)
	{
		_progressObject.SetActive(true)																						;
		BuyProductID(_goodsType == GoodsType.PopupSpecial ? productId1 : "bw_redsoul_00"+_selectIndex)						;
	}
	
	void OpenRedSoulShop(object obj)
	{
		Open(GoodsType.RedSoul, _popupManager, _currentScene)																;
	}
	
	/// <summary>
	/// Pays a gold or black soul pack with red souls: signed in, only once the server agrees.
	/// </summary>
	void ExchangeGoods(object obj)
	{
		int index = _selectIndex																							;
		bool isGold = _goodsType == GoodsType.Gold																			;
		if(DefineManager.Instance().GetDefine(DefineType.GuestMode).ToString() == "false")
		{
			WebServerManagerInstance.Instance().AsyncProcess(() =>
			{
				WebProtocol.ToServer.Exchange req = new WebProtocol.ToServer.Exchange()										;
				req.type = (WebProtocol.ToServer.Exchange.ExchangeType)((isGold ? 0 : 6) + index)							;
				return req																									;
			}, (WebProtocol.Response res) =>
			{
				if(res.code == 0)
				{
					GrantExchange(index)																					;
				}
				else
				{
					_popupManager.SetPopupType(PopupManager.PopupType.FailedToConnect)										;
				}
			})																												;
		}
		else
		{
			GrantExchange(index)																							;
		}
	}
	
	void GrantExchange(int index)
	{
		GoodsInformation goods = _goodsInformationList[index]																;
		GameInformationStorage.GetSharedInstance().UseRedSoul((int)goods.Price)												;
		if(goods.GoodsType == GoodsInformation.Type.Gold)
			GameInformationStorage.GetSharedInstance().AddGold(goods.Quantity)												;
		else
			GameInformationStorage.GetSharedInstance().AddBlackSoul(goods.Quantity)											;
		GameInformationStorage.GetSharedInstance().ReloadData()																;
		RefreshScene()																										;
	}
	
	/// <summary>
	/// In the menu the top bar is redrawn after a purchase; the game and clear scenes read the
	/// balance when they need it.
	/// </summary>
	void RefreshScene()
	{
		if(_currentScene == CurrentScene.MenuScene)
		{
			transform.parent.GetComponent<MenuSceneManager>().RefreshLabel()												;
		}
	}
	
	public void In_App_CompleteDelegate(string strId)
	{
		string itemQuantity = string.Empty														;
		
		switch(strId)
		{
		case productId3:
			GameInformationStorage.GetSharedInstance().AddRedSoul(1500)							;
			itemQuantity = "1500"																;
			break																				;
		case productId4:
			GameInformationStorage.GetSharedInstance().AddRedSoul(700)							;
			itemQuantity = "700"																;
			break																				;
		case productId5:
			GameInformationStorage.GetSharedInstance().AddRedSoul(390)							;
			itemQuantity = "390"																;
			break																				;
		case productId6:
			GameInformationStorage.GetSharedInstance().AddRedSoul(120)							;
			itemQuantity = "120"																;
			break																				;
		case productId7:
			GameInformationStorage.GetSharedInstance().AddRedSoul(55)							;
			itemQuantity = "55"																	;
			break																				;
		case productId8:
			GameInformationStorage.GetSharedInstance().AddRedSoul(10)							;
			itemQuantity = "10"																	;
			break																				;
		case productId1:
			GameInformationStorage.GetSharedInstance().AddGold(30000)							;
			GameInformationStorage.GetSharedInstance().AddBlackSoul(30000)						;
			GameInformationStorage.GetSharedInstance().AddRedSoul(250)							;
			itemQuantity = "Begginer's Pack"													;
			break																				;
		}
		
		GameInformationStorage.GetSharedInstance().ReloadData()																;
		RefreshScene()																										;
		
		_progressObject.SetActive(false)																					;
		_popupManager.SetPopupType(PopupManager.PopupType.SuccessBuyResSoul,PaymentOff,itemQuantity,string.Empty,this.gameObject,null,null)						;
	}
	
	void PaymentOff(object sender)
	{
	}
	#endregion
	
	public void InitializePurchasing() 
	{
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}
		
		// Create a builder, first passing in a suite of Unity provided stores.
		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(module);
		
		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		builder.AddProduct(productId1, ProductType.Consumable, new IDs(){{ productId1, AppleAppStore.Name },{ productId1, GooglePlay.Name },});
		builder.AddProduct(productId2, ProductType.Consumable, new IDs(){{ productId2, AppleAppStore.Name },{ productId2, GooglePlay.Name },});
		builder.AddProduct(productId3, ProductType.Consumable, new IDs(){{ productId3, AppleAppStore.Name },{ productId3, GooglePlay.Name },});
		builder.AddProduct(productId4, ProductType.Consumable, new IDs(){{ productId4, AppleAppStore.Name },{ productId4, GooglePlay.Name },});
		builder.AddProduct(productId5, ProductType.Consumable, new IDs(){{ productId5, AppleAppStore.Name },{ productId5, GooglePlay.Name },});
		builder.AddProduct(productId6, ProductType.Consumable, new IDs(){{ productId6, AppleAppStore.Name },{ productId6, GooglePlay.Name },});
		builder.AddProduct(productId7, ProductType.Consumable, new IDs(){{ productId7, AppleAppStore.Name },{ productId7, GooglePlay.Name },});
		builder.AddProduct(productId8, ProductType.Consumable, new IDs(){{ productId8, AppleAppStore.Name },{ productId8, GooglePlay.Name },});
		
		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}
	
	
	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return storeController != null && extensionProvider != null;
	}
	
	
	public void BuyProductID(string productId)
	{
		try
		{
			// If Purchasing has been initialized ...
			if (IsInitialized())
			{
				// ... look up the Product reference with the general product identifier and the Purchasing 
				// system's products collection.
				Product product = storeController.products.WithID(productId);
				
				// If the look up found a product for this device's store and that product is ready to be sold ... 
				if (product != null && product.availableToPurchase)
				{
					NL.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
					// asynchronously.
					storeController.InitiatePurchase(product);
				}
				// Otherwise ...
				else
				{
					// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
					// retrying initiailization.
					NL.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			// Otherwise ...
			else
			{
				// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
				// retrying initiailization.
				NL.Log("BuyProductID FAIL. Not initialized.");
			}
		}
		catch (UnityException e)
		{
			NL.Log("BuyProductID: FAIL. Exception during purchase. " + e);
		}
	}
	
	
	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchase()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			NL.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}
		
		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
		    Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			NL.Log("RestorePurchases started ...");
			
			// Fetch the Apple store-specific subsystem.
			var apple = extensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				NL.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			NL.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
	
	
	//  
	// --- IStoreListener
	//
	
	public void OnInitialized(IStoreController sc, IExtensionProvider ep)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		NL.Log("OnInitialized : PASS");
		
		// Overall Purchasing system, configured with products for this application.
		storeController = sc;
		// Store specific subsystem, for accessing device-specific store features.
		extensionProvider = ep;
	}
	
	
	public void OnInitializeFailed(InitializationFailureReason reason)
	{
		// Purchasing set-up has not succeeded. Check InitializationFailureReason for more information.
		NL.Log("OnInitializeFailed InitializationFailureReason:" + reason);
	}
	
	
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		NL.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		string itemQuantity = string.Empty														;
		
		switch(args.purchasedProduct.definition.id)
		{
		case productId1:
			In_App_CompleteDelegate(productId1)													;
			break																				;
		case productId2:
			In_App_CompleteDelegate(productId2)													;
			break																				;
		case productId3:
			In_App_CompleteDelegate(productId3)													;
			break																				;
		case productId4:
			In_App_CompleteDelegate(productId4)													;
			break																				;
		case productId5:
			In_App_CompleteDelegate(productId5)													;
			break																				;
		case productId6:
			In_App_CompleteDelegate(productId6)													;
			break																				;
		case productId7:
			In_App_CompleteDelegate(productId7)													;
			break																				;
		case productId8:
			In_App_CompleteDelegate(productId8)													;
			break																				;
		}
		
		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}
	
	
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check PurchaseFailureReason for more information.
		NL.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		
		_progressObject.SetActive(false)																					;
		
		_popupManager.SetPopupType(PopupManager.PopupType.FailPayment,PaymentOff,string.Empty,string.Empty,null,null,null)				;
	}
}
