/*
 * Shows and removes one "get full version" UI view in response to Messenger events. DoAwake
 * subscribes to a create event and a close event. Create loads a prefab picked by the current
 * language, falling back to the default language. It instantiates the prefab, ORs the configured
 * view mode into the shared AppState.uiViewMode and broadcasts whether it succeeded. Close waits a
 * configured time in a coroutine, then RealaseUIView clears that mode bit, destroys the instance
 * and forgets the sender.
 */
using UnityEngine;
using System.Collections.Generic;


//===================================
public class GFVController : GlobalSingletonBehaviour<GFVController> {  
  
  //---------
  #region functions
  private GameObject _gfvUIViewInstance;
  private MageAppUIViewMode _gfvUIViewMode;

  private GameObject _senderEvent;

  private bool CreateUIView(GameObject parentUIView, GameObject sender){

    // A second view is refused while the instance or the mode from an earlier call is still set;
    // only RealaseUIView clears both.
    if (_gfvUIViewInstance != null || _gfvUIViewMode != MageAppUIViewMode.None)
          return false;    
      
    Dictionary<MageAppUILang, string> _uriPrefabs = AppSettings.instance.iap.getFullVersionUriPrefabs;

    string _uriPrefab = _uriPrefabs.SafeGetByDefKey(
                                      GlobalSingletonBehaviour<AppState>.instance.currentLang,
                                      AppSettings.instance.ui.defaultLang);

    // Resources.Load gives null when nothing exists at that path, so a missing prefab returns
    // false and changes no state.
    GameObject _resourcePrefab = Resources.Load(_uriPrefab) as GameObject;
    
    if( _resourcePrefab == null )
        return false;
    
    _gfvUIViewInstance     = (GameObject)Instantiate(_resourcePrefab);
    _gfvUIViewMode         = AppSettings.instance.iap.getFullVersionViewMode;
    // Setting this bit on the shared AppState flags tells other code a view is open; RealaseUIView
    // removes exactly this bit again.
    GlobalSingletonBehaviour<AppState>.instance.uiViewMode |= _gfvUIViewMode;
    _gfvUIViewInstance.name = _resourcePrefab.name;
    _senderEvent            = sender;
    
    if (parentUIView) {
        // Reparenting keeps the world transform, so local position and scale are copied back from
        // the prefab to place the view relative to its new parent.
        _gfvUIViewInstance.transform.parent   =  parentUIView.transform;   
        _gfvUIViewInstance.transform.localPosition = _resourcePrefab.transform.localPosition;
        _gfvUIViewInstance.transform.localScale    = _resourcePrefab.transform.localScale;
    }//if      
    return true;
  }
  private void OnCreateUIView(GameObject parentUIView, GameObject sender = null){    
    bool _result =  CreateUIView(parentUIView, sender);
    // Listeners get false both when a view is already open and when the prefab could not be
    // loaded.
    Messenger.Broadcast<bool>("mg_gfvShowUIView", _result);
  }
  
  private bool __isclosing;
  public bool isClosingView {
    get { return __isclosing; }
  }
  private void OnCloseUIView(){
        // __isclosing blocks repeated close requests during the wait and is reset only after the
        // delayed callback has run.
        if ( __isclosing || _gfvUIViewInstance == null ) return;
        __isclosing = true;
        
        AppSettings.IAPSettings settings = AppSettings.instance.iap;

        if( settings.broadcastPMEvents )
          PlayMakerFSM.BroadcastEvent( "MG_GFV_BEFORE_CLOSE_UIVIEW" );

        StartCoroutine(
          MgCoroutineHelper.WaitThenCallback( settings.timeWaitBeforeClose, () => {   
          
            // The after-close events fire only if a mode was still set, so a view already released
            // during the wait is not announced twice.
            if( RealaseUIView() ){
              Messenger.Broadcast("mg_gfvAfterCloseUIView");
              if( settings.broadcastPMEvents )
                PlayMakerFSM.BroadcastEvent( "MG_GFV_CLOSE_UIVIEW" );
            }            

            __isclosing = false;
          })
      );


  }
  public bool RealaseUIView(){

      _senderEvent = null;

	    AppState _appState = GlobalSingletonBehaviour<AppState>.instance;
	    _appState.uiViewMode &= ~(_gfvUIViewMode);
          
	    bool _result = _gfvUIViewMode != MageAppUIViewMode.None;
    	
    	_gfvUIViewMode = MageAppUIViewMode.None;
    	if(_gfvUIViewInstance != null){
            Destroy(_gfvUIViewInstance);
            _gfvUIViewInstance = null;
        }//if
        
    return _result;
  }

  public GameObject senderEvent{
    get { return _senderEvent;}
  }
  
  #endregion

  //---------
  #region unity.events
  protected override void DoAwake(){
    Messenger.AddListener<GameObject, GameObject>("mg_gfvCreateUIView", OnCreateUIView);
    Messenger.AddListener("mg_gfvCloseUIView", OnCloseUIView);
  }
  protected override void DoDestroy(){ 
    if(Messenger.eventTable.ContainsKey("mg_gfvCreateUIView"))
      Messenger.RemoveListener<GameObject, GameObject>("mg_gfvCreateUIView", OnCreateUIView);
    
    if(Messenger.eventTable.ContainsKey("mg_gfvCloseUIView"))
      Messenger.RemoveListener("mg_gfvCloseUIView", OnCloseUIView);
  }//DoDestroy      
  #endregion

}//end
