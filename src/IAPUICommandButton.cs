/*
 * Inspector-configured button that sends one IAP command (close, full-version link, purchase or
 * restore) through the messenger and turns itself on or off from can-execute broadcasts. DoAwake
 * removes PurchaseAll buttons the store cannot serve and removes PurchasePick buttons whose
 * product is already unlocked. It starts buttons with any other action disabled until a
 * can-execute message turns them on. DoBreakTouch reports a blocked touch while the button is
 * disabled or, except for Close, while widgets are locked. DoTouch can route through a parental
 * gate first, and the private properties choose which product id fields the inspector shows.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

public class IAPUICommandButton : ButtonWidget
{
  [InspectorOrder(0)]
  [InspectorMargin(16)]
  [InspectorHeader("Параметры IAP:")]
  [InspectorCategory("IAP")]
  public IAPAction action;

  [InspectorComment(CommentType.Info, "Если true, то productId одинаковый для ВСЕХ платформ!")]
  [InspectorShowIf("isPurchasePick")]
  [InspectorOrder(1)]
  [InspectorCategory("IAP")]
  public bool uniProductId = true;

  [InspectorOrder(2)]
  [InspectorCategory("IAP")]
  [InspectorShowIf("isProductId")]
  public string productId = string.Empty;

  /// <summary>
  /// Reads and writes productId when uniProductId is true, otherwise _googleProductId; with
  /// uniProductId false, the purchase and unlock checks below use the Google id.
  /// </summary>
  [InspectorCategory("IAP")]
  [InspectorShowIf("isSmartProductId")]
  [ShowInInspector]
  [InspectorOrder(2.1f)]
  public string smartProductId
  {
    get { return uniProductId ? productId : _googleProductId; }

    set
    {
      if (!uniProductId)
        _googleProductId = value;
      else
        productId = value;
    }
  }

  [InspectorCategory("IAP")]
  [InspectorShowIf("isPurchasePick")]
  [InspectorOrder(3)]
  public bool checkIdleUnlockProduct;

  [InspectorOrder(4)]
  [InspectorTooltip("Если true то обрабатывает Esc")]
  [InspectorShowIf("isAllowHookEsc")]
  [InspectorCategory("IAP")]
  public bool hookEsc;

  [InspectorOrder(5)]
  [InspectorMargin(16)]
  [InspectorTooltip("Если false то позволяет блокировать обработку Touch через AppState.instance.lockWidgets")]
  [InspectorCategory("IAP")]
  public bool ignoreLockWidgets;

  [InspectorHidePrimary]
  [SerializeField]
  private string _iosProductId;

  [InspectorHidePrimary]
  [SerializeField]
  private string _googleProductId;

  [InspectorHidePrimary]
  [SerializeField]
  private string _amazonProductId;

  private bool isPurchasePick
  {
    get { return action == IAPAction.PurchasePick; }
  }

  private bool isProductId
  {
    get { return action == IAPAction.PurchasePick && uniProductId; }
  }

  private bool isSmartProductId
  {
    get { return action == IAPAction.PurchasePick && !uniProductId; }
  }

  private bool isAllowHookEsc
  {
    get { return action == IAPAction.Close; }
  }

  /// <summary>
  /// Becomes true once the product is found unlocked, after which DoCheckUnlockProduct returns at
  /// once.
  /// </summary>
  private bool __unlockProduct;

  protected void DoCheckUnlockProduct()
  {
    if (__unlockProduct) return;
    
    __unlockProduct = InAppProducts.instance.GetUnlock(smartProductId);

    // An unlocked product hides and destroys the whole button object, not only this component.
    if (__unlockProduct && gameObject != null)
    {
      gameObject.SetActive(false);
      Destroy(gameObject);
    }
  }

  protected virtual void OnCommandCanExecute(List<IAPAction> actions, bool aCanExecute)
  {
    if (actions.Contains(action))
      widgetSettings.canExecute = aCanExecute;
  }

  /// <summary>
  /// Handles idle restore results: it drops failures, drops other products when checkProductId is
  /// set, and skips the check while this component or its object is inactive.
  /// </summary>
  void OnIdleRestored(bool checkProductId,
    string a_productId,
    bool didSucceed,
    string error)
  {
    if (!didSucceed) return;

    if (checkProductId && smartProductId != a_productId) return;

    if (!enabled || !gameObject.activeSelf) return;

    DoCheckUnlockProduct();
  }

  protected override bool DoBreakTouch()
  {
    // Example: with canExecute true, lockWidgets true and ignoreLockWidgets false, the result is
    // true for a purchase button but false for Close, because Close skips the lock test.
    bool result = !widgetSettings.canExecute;

    if (action != IAPAction.Close)
      result |= !ignoreLockWidgets && AppState.instance.lockWidgets;

    return result;
  }

  protected override void DoTouch()
  {
    switch (action)
    {
      case IAPAction.Close:
        Messenger.Broadcast("mg_iapUICommand", action, string.Empty);
        break;
      // Opens the full-version link and asks the view to close; when the parental gate is on, both
      // happen inside the gate callback.
      case IAPAction.PurchaseFull:
        if (widgetSettings.parentalGate)
        {
          AppState.instance.parentalGateSvc.CreateUIView((p) =>
          {
            Application.OpenURL(AppSettings.instance.appInfo.GetFullVersionUri());
            Messenger.Broadcast("mg_iapUICommand", IAPAction.Close, string.Empty);
          });
        }
        else
        {
          Application.OpenURL(AppSettings.instance.appInfo.GetFullVersionUri());
          Messenger.Broadcast("mg_iapUICommand", IAPAction.Close, string.Empty);
        }
        break;
      // Restore and purchase actions send smartProductId along with the action; the view
      // controller decides whether it can run now.
      default:
        if (widgetSettings.parentalGate)
        {
          AppState.instance.parentalGateSvc.CreateUIView((p) =>
          {
            Messenger.Broadcast("mg_iapUICommand", action, smartProductId);
          });
        }
        else
        {
          Messenger.Broadcast("mg_iapUICommand", action, smartProductId);
        }
        break;
    }
  }

  protected override void DoAwake()
  {
    base.DoAwake();

    // The return also skips listener registration for a removed PurchaseAll button.
    if (action == IAPAction.PurchaseAll && !InAppProducts.instance.CanIapPurchaseAll)
    {
      gameObject.SetActive(false);
      Destroy(gameObject);
      return;
    }

    // Only PurchasePick buttons keep their initial canExecute; every other action starts disabled
    // until a can-execute broadcast enables it.
    if (action == IAPAction.PurchasePick)
    {
      DoCheckUnlockProduct();

      if (checkIdleUnlockProduct)
        Messenger.AddListener<bool, string, bool, string>("mg_iapIdleRestored", OnIdleRestored);
    }
    else
      widgetSettings.canExecute = false;

    Messenger.AddListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", OnCommandCanExecute);
  }

  protected override void DoDestroy()
  {
    if (Messenger.eventTable.ContainsKey("mg_iapUICmdCanExecute"))
      Messenger.RemoveListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", OnCommandCanExecute);

    // Uses the same condition under which DoAwake subscribed to idle restore results.
    if (action == IAPAction.PurchasePick
      && checkIdleUnlockProduct
      && Messenger.eventTable.ContainsKey("mg_iapIdleRestored")
      )
      Messenger.RemoveListener<bool, string, bool, string>("mg_iapIdleRestored", OnIdleRestored);
  }

  void Update()
  {
    if (action == IAPAction.Close && hookEsc)
      if (Input.GetKeyUp(KeyCode.Escape))
      {
        // Clears input state for the rest of the frame before the canExecute check, so the Esc
        // release is used up even when Close is disabled.
        Input.ResetInputAxes();

        if (!widgetSettings.canExecute) return;

        Touch();
      }
  }
}
