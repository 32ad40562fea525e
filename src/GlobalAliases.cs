// Names that callers use for existing classes: the ECC_ names of the BRINENEX_ components, and the
// ECC_ControllBase dialog controller used without its namespace, and the screen fit that
// VALVORIAScreenFit adds (NGUIUtil_ScalableUIRoot in NGUIUtil.cs).
global using ECC_Animator_Controll = BRINENEX_Animator_Controll;
global using ECC_Animator_Controll_Character = BRINENEX_Animator_Controll_Character;
global using ECC_Animator_Controll_PlayerGuide = BRINENEX_Animator_Controll_PlayerGuide;
global using ECC_DisplayAlternately = BRINENEX_DisplayAlternately;
global using ECC_DragDropItem = BRINENEX_DragDropItem;
global using ECC_Encryption = BRINENEX_Encryption;
global using ECC_Layer = BRINENEX_Layer;
global using ECC_PrefabLink = BRINENEX_PrefabLink;
global using ECC_RadialBlur = BRINENEX_RadialBlur;
global using ECC_SwipeRotation = BRINENEX_SwipeRotation;
global using ECC_WrapView = BRINENEX_WrapView;
global using DialogController = ECC_ControllBase.DialogController;
global using UIToggleChanger = UI.Model.UIToggleChanger;
global using NGUIUtil_FitScreen = NGUIUtil_ScalableUIRoot;
