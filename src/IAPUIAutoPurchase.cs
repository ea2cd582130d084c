/*
 * Fires a purchase command once the IAP view says purchase commands can run, and later asks the
 * view to close. Awake settles the action. If the product is still locked, it listens for the
 * can-execute and purchase-complete messages; if it is already unlocked, it schedules a close
 * after 3 instead. The two flags make each step happen at most once per component: the first
 * allowed can-execute sends one command, and the first matching completion schedules one close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class IAPUIAutoPurchase : MonoBehaviour
{
  
  public IAPAction action = IAPAction.Purchase;
  public string productId = string.Empty;

  private bool __doPurchase;
  private bool _doClose;
  
  /// <summary>
  /// Starts true and turns false once the store reports the product unlocked; after that the getter
  /// stops querying the store.
  /// </summary>
  private bool _productLocked = true;

  protected bool productLocked
  {
    get
    {
      if (_productLocked)
        _productLocked = !InAppProducts.instance.GetUnlock(productId);

      return _productLocked;
    }
  }

  protected void OnCommandCanExecute(List<IAPAction> actions, bool aCanExecute)
  {
    if (__doPurchase
      || _doClose
      )
      return;

    if (aCanExecute)
      if (actions.Contains(action))
      {
        __doPurchase = true;

        Messenger.Broadcast("mg_iapUICommand", action, productId);
      }
  }

  /// <summary>
  /// Results for other product ids are ignored. The success flag is not read, so any report with
  /// this id schedules the close after 1.
  /// </summary>
  private void OnPurchaseComplete(string a_productId, bool success)
  {
    if (_doClose) return;

    if (productId != a_productId) return;

    _doClose = true;

    StartCoroutine(MgCoroutineHelper.WaitThenCallback(1, () =>
    {
      Messenger.Broadcast("mg_iapUICommand", IAPAction.Close, string.Empty);
    }));
  }

  void Awake()
  {
    // Any action other than Purchase or PurchaseAll is replaced: an empty productId gives
    // PurchaseAll, otherwise PurchasePick.
    if (action != IAPAction.Purchase && action != IAPAction.PurchaseAll)
      action = string.IsNullOrEmpty(productId) ? IAPAction.PurchaseAll : IAPAction.PurchasePick;

    if (productLocked)
    {
      Messenger.AddListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", OnCommandCanExecute);
      Messenger.AddListener<string, bool>("mg_iapUIPurchaseComplete", OnPurchaseComplete);
    }
    else
    {
      _doClose = true;
      StartCoroutine(MgCoroutineHelper.WaitThenCallback(3, () =>
      {
        Messenger.Broadcast("mg_iapUICommand", IAPAction.Close, string.Empty);
      }));
    }
  }

  void OnDestroy()
  {
    if (Messenger.eventTable.ContainsKey("mg_iapUICmdCanExecute"))
    {
      Delegate d = Messenger.eventTable["mg_iapUICmdCanExecute"];
      if (d != null)
        Messenger.RemoveListener<List<IAPAction>, bool>("mg_iapUICmdCanExecute", OnCommandCanExecute);
    }

    if (Messenger.eventTable.ContainsKey("mg_iapUIPurchaseComplete"))
    {
      Delegate d = Messenger.eventTable["mg_iapUIPurchaseComplete"];
      if (d != null)
        Messenger.RemoveListener<string, bool>("mg_iapUIPurchaseComplete", OnPurchaseComplete);
    }
  }
}
