/*
 * Holds, as public fields of one MonoBehaviour, the references a scene needs: prefab arrays for
 * actors, effects and enemy GUI, textures and sprites, scene objects for the camera, parent
 * objects and menus and popups, shader materials, two lightweight pipeline assets, and the lists
 * and arrays used as object pools. It has no methods and no logic of its own. Each field starts as
 * null and gets its value from the inspector or from whatever code assigns it. Unity serializes
 * the public arrays, lists and object references, so inspector values are restored when the scene
 * loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AnyPortrait;
using UnityEngine.Experimental.Rendering.LightweightPipeline;

/// <summary>
/// As a MonoBehaviour it must be attached to a GameObject, and the inspector references belong to
/// that component instance, so each copy in a scene can hold different references.
/// </summary>
public class ResourceTable : MonoBehaviour
{
    /// <summary>
    /// Each Header attribute only draws a label in the inspector above the field right after it; it
    /// changes neither serialization nor runtime behaviour, so moving a field moves it to another
    /// labelled group.
    /// </summary>
    [Header("동적 로딩 객체 : 엑터")]
    public GameObject[] characterObj = null;
    public GameObject[] coinObj = null;
    public GameObject[] gemObj = null;
    public GameObject[] timeItemObj = null;
    public GameObject[] decoBlockObj = null;
    public GameObject[] blockObj = null;
    public GameObject[] subBlockObj = null;
    public GameObject[] enemyObj = null;

    [Header("동적 로딩 객체 : 인터페이스")]
    public GameObject[] enemyGui = null;

    [Header("동적 로딩 객체 : 이펙트")]
    public GameObject[] blockLineFx = null;
    public GameObject[] startUpFx = null;
    public GameObject[] earnCoinFx = null;
    public GameObject[] earnGemFx = null;
    public GameObject[] earnTimeFx = null;
    public GameObject[] stepDustFx = null;
    public GameObject[] speedFx = null;
    public GameObject[] attackFx = null;
    public GameObject[] enemyDieFx = null;
    public GameObject[] feverEnterFx = null;

    /// <summary>
    /// Array lengths and orders come only from the inspector and are not checked against the prefab
    /// arrays above, so any index shared between these lists holds only if the inspector entries
    /// line up.
    /// </summary>
    [Header("동적 로딩 객체 : 텍스쳐")]
    public Texture[] characterFaceNormal2D = null;
    public Texture[] characterFaceCloseEye2D = null;
    public Texture[] enemyFaceNormal2D = null;
    public Texture[] enemyFaceDamage2D = null;
    public Sprite enemyGuiTexGreen = null;
    public Sprite enemyGuiTexOrange = null;
    public Sprite[] gradeTextSprite = null;
    public Sprite[] gradeDecoSprite = null;
    public Sprite[] signTextSprite = null;
    
    /// <summary>
    /// Scene references point at objects placed in the scene, not prefabs; if such an object is
    /// destroyed, the field compares equal to null through UnityEngine.Object's overloaded equality
    /// even though the C# reference remains.
    /// </summary>
    [Header("씬 직렬화 객체 : 메인카메라")]
    public GameObject mainCamera = null;
    public GameObject mainCameraPivot = null;

    /// <summary>
    /// Most kinds of object get a pair of parents here, one plain and one ending in PoolPrt; the
    /// fields store GameObjects, so a parent transform is reached through their transform property.
    /// </summary>
    [Header("씬 직렬화 객체 : 부모 객체용 트렌스폼")]
    public GameObject characterPrt = null;
    public GameObject characterPoolPrt = null;
    public GameObject blockPrt = null;
    public GameObject blockPoolPrt = null;
    public GameObject subBlockPrt = null;
    public GameObject subBlockPoolPrt = null;
    public GameObject decoBlockPrt = null;
    public GameObject decoBlockPoolPrt = null;
    public GameObject enemyPrt = null;
    public GameObject enemyPoolPrt = null;
    public GameObject coinPrt = null;
    public GameObject coinPoolPrt = null;
    public GameObject gemPrt = null;
    public GameObject gemPoolPrt = null;
    public GameObject timeItemPrt = null;
    public GameObject timeItemPoolPrt = null;
    public GameObject fxPrt = null;
    /// <summary>
    /// Speed, attack and fever-enter effects have instanced arrays below but no pool parent among
    /// these fields, while fxPrt is the one effect parent without the PoolPrt suffix.
    /// </summary>
    public GameObject startUpFxPoolPrt = null;
    public GameObject enemyDieFxPoolPrt = null;
    public GameObject earnCoinFxPoolPrt = null;
    public GameObject earnGemFxPoolPrt = null;
    public GameObject earnTimeFxPoolPrt = null;
    public GameObject stepDustFxPoolPrt = null;
    public GameObject blockLineFxPoolPrt = null;
    public GameObject enemyGUIPrt = null;
    public GameObject enemyGuiPoolPrt = null;

    /// <summary>
    /// Play button parts are declared as pairs with _L and _R suffixes; both sides have to be set
    /// in the inspector, since nothing here enforces the pairing.
    /// </summary>
    [Header("씬 직렬화 객체 : 플레이버튼")]
    public GameObject playButtonIcon_L = null;
    public GameObject playButtonIcon_R = null;
    public GameObject mainFrame_L = null;
    public GameObject mainFrame_R = null;
    public GameObject subFrame_L = null;
    public GameObject subFrame_R = null;
    public GameObject subFrameRivet_L = null;
    public GameObject subFrameRivet_R = null;
    public GameObject frameRivet_L = null;
    public GameObject frameRivet_R = null;
    public GameObject guideFrame_L = null;
    public GameObject guideFrame_R = null;
    public GameObject iconLeft_L = null;
    public GameObject iconLeft_R = null;
    public GameObject iconRight_L = null;
    public GameObject iconRight_R = null;
    public GameObject iconSword_L = null;
    public GameObject iconSword_R = null;
    public Sprite buttonFrame = null;
    public Sprite buttonFrame_Full = null;

    [Header("씬 직렬화 객체 : 일시정지 버튼")]
    public GameObject pauseButton = null;

    [Header("씬 직렬화 객체 : 소셜모션 버튼")]
    public GameObject socialMotionButton = null;

    /// <summary>
    /// canvas and trackingCanvas are typed as RectTransform rather than GameObject, so they give
    /// layout data directly, while the session fields below hold whole GameObjects.
    /// </summary>
    [Header("씬 직렬화 객체 : 인터페이스")]
    public RectTransform canvas = null;
    public RectTransform trackingCanvas = null;
    public GameObject introGuiSession = null;
    public GameObject lobbyGuiSession = null;
    public GameObject optionGuiSession = null;
    public GameObject shopGuiSession = null;
    public GameObject characterGuiSession = null;
    public GameObject bgGuiSession = null;
    public GameObject playGuiSession = null;
    public GameObject resultGuiSession = null;
    public GameObject playPauseSession = null;
    public GameObject dialogueSession = null;
    public GameObject confirmPopupSession = null;
    public GameObject confirmPopupSession_Coupon = null;
    public GameObject feedbackPopupSession = null;

    /// <summary>
    /// No Header precedes these arrays, so the inspector shows them under the interface label
    /// above; each array relates to the session of the same prefix only by its name.
    /// </summary>
    public GameObject[] introSubGui = null;
    public GameObject[] lobbySubGui = null;
    public GameObject[] optionSubGui = null;
    public GameObject[] shopSubGui = null;
    public GameObject[] characterSubGui = null;
    public GameObject[] bgSubGui = null;
    public GameObject[] playSubGui = null;
    public GameObject[] resultSubGui = null;

    [Header("씬 직렬화 객체 : 인터페이스(상하단 프레임)")]
    public GameObject topDecoFrameGui = null;
    public GameObject botDecoFrameGui = null;
    public GameObject botInnerDecoFrameGui = null;
    public GameObject gemText = null;
    public GameObject coinText = null;

    [Header("씬 직렬화 객체 : 인터페이스(블라인드)")]
    public GameObject blindGui = null;
    public GameObject caution = null;

    [Header("씬 직렬화 객체 : 인터페이스(상하단 그라디언트)")]
    public GameObject topGradientGui = null;
    public GameObject botGradientGui = null;

    [Header("씬 직렬화 객체 : 인터페이스(타이틀 로고)")]
    public GameObject titleLogoGui = null;

    [Header("씬 직렬화 객체 : 인터페이스(하드모드 안내문구)")]
    public GameObject hardModeInfoBase = null;
    public GameObject hardModeInfoText = null;

    [Header("씬 직렬화 객체 : 인터페이스(플레이씬)")]
    public GameObject timerGui = null;
    public GameObject countdownFillGui = null;
    /// <summary>
    /// The only array in the play-scene group; its length is whatever the inspector gives, with no
    /// fixed count here.
    /// </summary>
    public GameObject[] playButtonGui = null;
    public GameObject earnCoinGui = null;
    public GameObject scoreGui = null;
    public GameObject highScoreGui = null;
    public GameObject feverGaugeFill = null;
    public GameObject gradeGaugeFill = null;
    public GameObject feverGaugeText = null;
    public GameObject gradeGaugeText = null;

    [Header("씬 직렬화 객체 : 인터페이스(대화창)")]
    public GameObject dialogueFrame = null;
    public GameObject dialoguePortrait = null;
    public GameObject dialogueSkipButton = null;
    public GameObject dialogueNameText = null;
    public GameObject dialogueText = null;
    /// <summary>
    /// apPortrait is held as a plain GameObject, so any AnyPortrait component on it must be fetched
    /// with GetComponent.
    /// </summary>
    public GameObject apPortrait = null;

    [Header("씬 직렬화 객체 : 인터페이스(플레이결과씬)")]
    public GameObject resultScoreGui = null;
    public GameObject resultEarnCoinGui = null;
    public GameObject resultTotalScoreGui = null;
    public GameObject resultChaTotalScoreGui = null;
    public GameObject resultHighScoreGui = null;
    public GameObject resultChaHighScoreGui = null;
    public GameObject resultHomeButton = null;
    public GameObject resultDoubleButton = null;
    public GameObject resultRestartButton = null;

    [Header("씬 직렬화 객체 : 캐릭터메뉴 관련")]
    public GameObject selectedCharacterPortrait = null;
    public GameObject selectedCharacterName = null;
    public GameObject selectedCharacterLevel = null;
    public GameObject selectedCharacterDamage = null;
    public GameObject selectedCharacterSkill_0 = null;
    public GameObject selectedCharacterSkill_1 = null;
    public GameObject unlockButton = null;
    public GameObject unlockCostIcon_coin = null;
    public GameObject unlockCostText_coin = null;
    public GameObject unlockCostIcon_gem = null;
    public GameObject unlockCostText_gem = null;
    public GameObject selectButton = null;
    public GameObject selectStateText = null;
    public GameObject enhanceButton = null;
    public GameObject enhanceCostIcon = null;
    public GameObject enhanceCostText = null;
    public GameObject enhanceCompleteText = null;

    /// <summary>
    /// Icons, portrait sprites and frame sprites are three separate arrays whose lengths are set
    /// independently in the inspector.
    /// </summary>
    public GameObject[] characterPortraitIcon = null;
    public Sprite[] characterPortraitSprite = null;
    public Sprite[] characterPortraitFrameSprite = null;

    [Header("씬 직렬화 객체 : 옵션메뉴 관련")]
    public GameObject buttonGraphicMainText = null;
    public GameObject buttonBgmMainText = null;
    public GameObject buttonFXSoundMainText = null;
    public GameObject buttonLanguageMainText = null;
    public GameObject buttonReviewDialogueMainText = null;
    public GameObject buttonCreditsMainText = null;
    public GameObject buttonGraphicSubText = null;
    public GameObject buttonBgmSubText = null;
    public GameObject buttonFXSoundSubText = null;
    public GameObject buttonLanguageSubText = null;

    [Header("씬 직렬화 객체 : 샵메뉴 관련")]
    public GameObject buttonRemoveAd = null;

    [Header("씬 직렬화 객체 : 크레딧 팝업 관련")]
    public GameObject creditsPopup = null;

    [Header("씬 직렬화 객체 : 컨펌 팝업 관련")]
    public GameObject confirmPopupFrame = null;
    public GameObject confirmText = null;
    public GameObject confirmButtonSingle = null;
    public GameObject confirmButtonDouble = null;
    public GameObject cancelButtonDouble = null;

    [Header("씬 직렬화 객체 : 쿠폰 팝업 관련")]
    public GameObject confirmPopupFrame_Coupon = null;
    public GameObject confirmText_Coupon = null;
    public GameObject confirmButtonDouble_Coupon = null;
    public GameObject cancelButtonDouble_Coupon = null;
    public GameObject couponInputField = null;

    [Header("씬 직렬화 객체 : 피드백 팝업 관련")]
    public GameObject feedbackItemFrame = null;
    public GameObject feedbackItem = null;
    public GameObject feedbackText = null;
    public GameObject feedbackConfirmButton = null;
    public GameObject beamCircle = null;
    public GameObject sparkleForCoin = null;
    public GameObject sparkleForGem = null;
    public GameObject sparkleForEnhance = null;
    public GameObject sparkleForUnlock = null;
    public Sprite feedbackCoinSprite = null;
    public Sprite feedbackGemSprite = null;
    public Sprite feedbackEnhanceSprite = null;
    public Sprite feedbackUnlockSprite = null;
    public Sprite feedbackRemoveAds = null;

    [Header("씬 직렬화 객체 : 등급표시 관련")]
    public GameObject gradeText = null;
    public GameObject gradeTextShade = null;
    public GameObject gradeDeco = null;
    public GameObject gradeReward = null;

    [Header("씬 직렬화 객체 : 피버표시 관련")]
    public GameObject feverText = null;
    public GameObject feverTextShade = null;
    public GameObject feverDeco = null;

    [Header("씬 직렬화 객체 : 시작 및 타임오버 표시 관련")]
    public GameObject signText = null;
    public GameObject signTextShade = null;
    public GameObject signDeco = null;

    [Header("씬 직렬화 객체 : 부활 버튼 관련")]
    public GameObject reviveButton = null;

    /// <summary>
    /// Materials are held as asset references; setting a property on one changes every renderer
    /// that shares that material, whereas reading a renderer's material property instead would
    /// create a per-renderer copy.
    /// </summary>
    [Header("셰이더 마테리얼 캐싱")]
    public Material[] blockMaterial = null;
    public Material bgGradient = null;
    public Material blockLineFxMaterial = null;

    /// <summary>
    /// Two assets of the experimental Lightweight Render Pipeline; referencing them from a scene
    /// object makes Unity include both in the build.
    /// </summary>
    [Header("LWRP 설정파일 캐싱")]
    public LightweightPipelineAsset highQuality = null;
    public LightweightPipelineAsset lowQuality = null;

    //사용하지 않고 인스펙터창에서 가리기 위해 안보이는 곳에 숨김
    public List<int> ㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡㅡ;

    /// <summary>
    /// The pool fields below also start as null, but Unity's serializer gives the public List
    /// fields empty List instances when the scene loads, so those lists can be used without
    /// allocation.
    /// </summary>
    [Header("오브젝트풀 : 엑터")]
    public List<GameObject> shownCharacter = null;
    public List<GameObject> hidedCharacter = null;
    public List<GameObject> shownEnemy = null;
    /// <summary>
    /// Unity does not serialize arrays of lists, so hidedEnemy and the other
    /// List&lt;GameObject&gt;[] fields never appear in the inspector and stay null at runtime until
    /// code allocates both the array and each list in it; indexing before then throws
    /// NullReferenceException.
    /// </summary>
    public List<GameObject>[] hidedEnemy = null;
    public List<GameObject> shownBlockObj = null;
    public List<GameObject>[] hidedBlockObj = null;
    public List<GameObject> shownSubBlockObj = null;
    public List<GameObject>[] hidedSubBlockObj = null;
    public List<GameObject> shownDecoBlockObj = null;
    public List<GameObject>[] hidedDecoBlockObj = null;
    public List<GameObject> shownCoinObj = null;
    public List<GameObject> hidedCoinObj = null;
    public List<GameObject> shownGemObj = null;
    public List<GameObject> hidedGemObj = null;
    public List<GameObject> shownTimeItemObj = null;
    public List<GameObject>[] hidedTimeItemObj = null;

    /// <summary>
    /// Some effects use a fixed array of instances while others below use a shown and hided list
    /// pair; these arrays are serialized like the prefab arrays and hold whatever objects are
    /// assigned.
    /// </summary>
    [Header("오브젝트풀 : 이펙트")]
    public GameObject[] instancedStartUpFx = null;
    public GameObject[] instancedSpeedFx = null;
    public GameObject[] instancedAttackFx = null;
    public GameObject[] instancedFeverEnterFx = null;
    public GameObject[] instancedBlockLineFx = null;
    public List<GameObject> shownStepDustFx = null;
    public List<GameObject> hidedStepDustFx = null;
    public List<GameObject> shownEnemyDieFx = null;
    /// <summary>
    /// hidedEnemyDieFx uses the same array-of-lists layout as hidedEnemy, unlike the other effect
    /// pools, which each use one hidden list.
    /// </summary>
    public List<GameObject>[] hidedEnemyDieFx = null;
    public List<GameObject> shownEarnCoinFx = null;
    public List<GameObject> hidedEarnCoinFx = null;
    public List<GameObject> shownEarnGemFx = null;
    public List<GameObject> hidedEarnGemFx = null;
    public List<GameObject> shownEarnTimeFx = null;
    public List<GameObject> hidedEarnTimeFx = null;

    /// <summary>
    /// Only the enemy GUI is pooled in this group, with the same shown and hided pair of lists as
    /// the actors; it lines up by name with enemyGUIPrt and enemyGuiPoolPrt above.
    /// </summary>
    [Header("오브젝트풀 : 인터페이스")]
    public List<GameObject> shownEnemyGui = null;
    public List<GameObject> hidedEnemyGui = null;
}
