/*
 * Drives the cauldron character that shows combo progress. SetFillLevel is the entry point. Each
 * level from -1 to 3 stops running coroutines, starts a liquid fill or drain, cross-fades an
 * animation, and sets the arms, mouth, eyes, particle emission and audio. Positive levels also
 * recolour the effect setters and store the colour that the flash and smoke effects use. Reaching
 * level 3 queues a loop animation and starts a timed pause that calls Reset, which flashes and
 * drains back to level 0. Three clipped sprites draw the liquid from one shared fill value, and
 * the sprite sets swap body and arm art per colour.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode]
public class ComboCauldronCharacter : MonoBehaviour {

  #region Inner class for sprite set structure
  /// <summary>
  /// Sprite names for one colour variant of the character. It is serializable so each set can be
  /// filled in the inspector, and SetSprites applies all four names together.
  /// </summary>
  [System.Serializable]
  class CharacterSpriteSet
  {
    [SerializeField]
    string bodySprite;

    [SerializeField]
    string armSprite;

    [SerializeField]
    string armReachSprite;

    [SerializeField]
    string armReachGraspSprite;

    public string BodySprite
    {
      get { return bodySprite; }
      set { bodySprite = value; }
    }
    public string ArmSprite
    {
      get { return armSprite; }
      set { armSprite = value; }
    }
    public string ArmReachSprite
    {
      get { return armReachSprite; }
      set { armReachSprite = value; }
    }
    public string ArmReachGraspSprite
    {
      get { return armReachGraspSprite; }
      set { armReachGraspSprite = value; }
    }
  }
  #endregion

  [SerializeField]
  tk2dBaseSprite m_iconSprite;

  [SerializeField]
  string m_audioEventFill01;

  [SerializeField]
  string m_audioEventFill02;

  [SerializeField]
  string m_audioEventFill03;

  [SerializeField]
  string m_audioEventReset;


  [SerializeField]
  tk2dBaseSprite m_bodySpriteComponent;

  [SerializeField]
  tk2dBaseSprite[] m_ArmSpriteComponents;
  [SerializeField]
  tk2dBaseSprite[] m_ArmReachSpriteComponents;
  [SerializeField]
  tk2dBaseSprite[] m_ArmReachGraspComponents;

  [SerializeField]
  tk2dBaseSprite m_EyeLeftComponent;
  [SerializeField]
  tk2dBaseSprite m_EyeRightComponent;

  [SerializeField]
  Renderer m_armLeftRenderer;
  [SerializeField]
  Renderer m_armReachLeftRenderer;
  [SerializeField]
  Renderer m_armReachGraspLeftRenderer;
  [SerializeField]
  Renderer m_armRightRenderer;
  [SerializeField]
  Renderer m_armReachRightRenderer;
  [SerializeField]
  Renderer m_armReachGraspRightRenderer;

  [SerializeField]
  Renderer m_eyeLeftRenderer;
  [SerializeField]
  Renderer m_eyeRightRenderer;

  [SerializeField]
  Renderer m_mouthGrinRenderer;
  [SerializeField]
  Renderer m_mouthTongueOutRenderer;

  /// <summary>
  /// Seconds the full cauldron stays at level 3 before PostComboPause calls Reset; the default is
  /// 2.5.
  /// </summary>
  [SerializeField]
  float m_postComboPause = (5.0f/2.0f);

  #region Fill level members
  /// <summary>
  /// Shared fill value in level units, from 0 to 3. FillLiquid starts from it, so a new fill
  /// carries on from wherever the previous one stopped.
  /// </summary>
  float m_currentFillLevel = 0f;

  [SerializeField]
  tk2dClippedSprite m_fillClippedSprite1;

  [SerializeField]
  tk2dClippedSprite m_fillClippedSprite2;

  [SerializeField]
  tk2dClippedSprite m_fillClippedSprite3;

  [SerializeField]
  ParticleSystem m_fillParticles1;

  [SerializeField]
  ParticleSystem m_fillParticles2;

  [SerializeField]
  SetFXProperty[] m_colorSetters1;

  [SerializeField]
  SetFXProperty[] m_colorSetters2;

  [SerializeField]
  SetFXProperty[] m_colorSetters3;

  [SerializeField]
  FXTrigger m_flashEffect;

  [SerializeField]
  FXTrigger m_smokeEffect;
  #endregion

  #region Animation clips
  [SerializeField]
  AnimationClip m_animFillDefault;
  [SerializeField]
  AnimationClip m_animFill0;
  [SerializeField]
  AnimationClip m_animFill1;
  [SerializeField]
  AnimationClip m_animFill2;
  [SerializeField]
  AnimationClip m_animFill3;
  [SerializeField]
  AnimationClip m_animFill3Loop;
  #endregion

  [SerializeField]
  Transform m_boltEffectSource;

  /// <summary>
  /// Colour from the last positive fill level. Levels 0 and below leave it alone, so the flash in
  /// Reset still uses the colour of the combo just completed.
  /// </summary>
  BoardEffects.EffectColor m_currentColour;

  #region Sprite sets
  [SerializeField]
  CharacterSpriteSet m_spriteSetDefault;
  [SerializeField]
  CharacterSpriteSet m_spriteSetRed;
  [SerializeField]
  CharacterSpriteSet m_spriteSetBlue;
  [SerializeField]
  CharacterSpriteSet m_spriteSetYellow;
  [SerializeField]
  CharacterSpriteSet m_spriteSetGreen;
  [SerializeField]
  CharacterSpriteSet m_spriteSetPurple;
  [SerializeField]
  CharacterSpriteSet m_spriteSetOrange;
  #endregion

  void OnEnable()
  {
    // For the editor, this would reset it every time the an animation is edited
    if (!Application.isEditor)
    {
      // In a build the character starts at level -1, the instant cleared state, with default
      // sprites.
      SetFillLevel(-1, BoardEffects.EffectColor.None);
      SetSprites(BoardEffects.EffectColor.None);
    }
  }

  public void EyesShow(int show)
  {
    // Any non-zero value shows both eyes; zero hides them.
    m_eyeLeftRenderer.enabled = (show != 0);
    m_eyeRightRenderer.enabled = (show != 0);
  }

  public void MouthGrin()
  {
    m_mouthGrinRenderer.enabled = true;
    m_mouthTongueOutRenderer.enabled = false;
  }

  public void MouthTongueOut()
  {
    m_mouthGrinRenderer.enabled = false;
    m_mouthTongueOutRenderer.enabled = true;
  }

  /// <summary>
  /// The three arm poses exclude each other: each method enables one left/right renderer pair and
  /// disables the other two.
  /// </summary>
  public void ArmsDefault()
  {
    m_armLeftRenderer.enabled = true;
    m_armRightRenderer.enabled = true;
    m_armReachLeftRenderer.enabled = false;
    m_armReachRightRenderer.enabled = false;
    m_armReachGraspLeftRenderer.enabled = false;
    m_armReachGraspRightRenderer.enabled = false;
  }

  public void ArmsReach()
  {
    m_armLeftRenderer.enabled = false;
    m_armRightRenderer.enabled = false;
    m_armReachLeftRenderer.enabled = true;
    m_armReachRightRenderer.enabled = true;
    m_armReachGraspLeftRenderer.enabled = false;
    m_armReachGraspRightRenderer.enabled = false;
  }

  public void ArmsReachGrasp()
  {
    m_armLeftRenderer.enabled = false;
    m_armRightRenderer.enabled = false;
    m_armReachLeftRenderer.enabled = false;
    m_armReachRightRenderer.enabled = false;
    m_armReachGraspLeftRenderer.enabled = true;
    m_armReachGraspRightRenderer.enabled = true;
  }

  public void SetIconSprite(string spriteName)
  {
    m_iconSprite.SetSprite(spriteName);
  }

  /// <summary>
  /// Unmatched colours, None included, fall back to the default set. Each sprite is rebuilt after
  /// its name changes, and every component in an arm array gets the same name.
  /// </summary>
  public void SetSprites(BoardEffects.EffectColor color)
  {
    CharacterSpriteSet spriteSet = null;
    switch (color)
    {
      case BoardEffects.EffectColor.Red:
        spriteSet = m_spriteSetRed;
        break;
      case BoardEffects.EffectColor.Blue:
        spriteSet = m_spriteSetBlue;
        break;
      case BoardEffects.EffectColor.Yellow:
        spriteSet = m_spriteSetYellow;
        break;
      case BoardEffects.EffectColor.Green:
        spriteSet = m_spriteSetGreen;
        break;
      case BoardEffects.EffectColor.Purple:
        spriteSet = m_spriteSetPurple;
        break;
      case BoardEffects.EffectColor.Orange:
        spriteSet = m_spriteSetOrange;
        break;
      default:
        spriteSet = m_spriteSetDefault;
        break;
    }

    m_bodySpriteComponent.SetSprite(spriteSet.BodySprite);
    m_bodySpriteComponent.Build();

    foreach (tk2dBaseSprite component in m_ArmSpriteComponents)
    {
      component.SetSprite(spriteSet.ArmSprite);
      component.Build();
    }
    foreach (tk2dBaseSprite component in m_ArmReachSpriteComponents)
    {
      component.SetSprite(spriteSet.ArmReachSprite);
      component.Build();
    }
    foreach (tk2dBaseSprite component in m_ArmReachGraspComponents)
    {
      component.SetSprite(spriteSet.ArmReachGraspSprite);
      component.Build();
    }
  }

  /// <summary>
  /// Parameterless wrappers over SetSprites, one per colour.
  /// </summary>
  public void SetSpritesDefault()
  {
    SetSprites(BoardEffects.EffectColor.None);
  }

  public void SetSpritesRed()
  {
    SetSprites(BoardEffects.EffectColor.Red);
  }
  
  public void SetSpritesBlue()
  {
    SetSprites(BoardEffects.EffectColor.Blue);
  }

  public void SetSpritesYellow()
  {
    SetSprites(BoardEffects.EffectColor.Yellow);
  }

  public void SetSpritesGreen()
  {
    SetSprites(BoardEffects.EffectColor.Green);
  }

  public void SetSpritesPurple()
  {
    SetSprites(BoardEffects.EffectColor.Purple);
  }

  public void SetSpritesOrange()
  {
    SetSprites(BoardEffects.EffectColor.Orange);
  }

  void ClearLiquidInstant()
  {
    // Sets the fill to 0 with no animation, which leaves every band with a clip height of 0 or
    // below.
    Rect clipRect = m_fillClippedSprite1.ClipRect;
    m_currentFillLevel = 0f;
    clipRect.height = m_currentFillLevel;
    m_fillClippedSprite1.ClipRect = clipRect;
    clipRect.height = m_currentFillLevel - 1f;
    m_fillClippedSprite2.ClipRect = clipRect;
    clipRect.height = m_currentFillLevel - 2f;
    m_fillClippedSprite3.ClipRect = clipRect;
  }

  /// <summary>
  /// Moves m_currentFillLevel toward the target over fillTime seconds, then snaps to it exactly. A
  /// fillTime of 0 skips the loop and sets the level at once.
  /// </summary>
  IEnumerator FillLiquid(int targetFillLevel, float fillTime)
  {
    float timeCounter = fillTime;
    Rect clipRect = m_fillClippedSprite1.ClipRect;

    while(timeCounter > 0f)
    {
      // The blend factor rises from 0 toward 1 as time runs out and is applied to the
      // already-moved level each frame: with fillTime 1 and 0.25 s frames, the factors are 0,
      // 0.25, 0.5 and 0.75.
      m_currentFillLevel = Mathf.Lerp(m_currentFillLevel, (float)targetFillLevel, 1f - (timeCounter / fillTime));
      // Each stacked sprite is clipped to the fill value minus its index, so level 1.5 gives
      // heights 1.5, 0.5 and -0.5, and the bands fill one after another as the level rises.
      clipRect.height = m_currentFillLevel;
      m_fillClippedSprite1.ClipRect = clipRect;
      clipRect.height = m_currentFillLevel - 1f;
      m_fillClippedSprite2.ClipRect = clipRect;
      clipRect.height = m_currentFillLevel - 2f;
      m_fillClippedSprite3.ClipRect = clipRect;

      timeCounter -= Time.deltaTime;

      yield return null;
    }

    m_currentFillLevel = targetFillLevel;
    clipRect.height = m_currentFillLevel;
    m_fillClippedSprite1.ClipRect = clipRect;
    clipRect.height = m_currentFillLevel - 1f;
    m_fillClippedSprite2.ClipRect = clipRect;
    clipRect.height = m_currentFillLevel - 2f;
    m_fillClippedSprite3.ClipRect = clipRect;

    yield return null;
  }

  public void ExpendLiquid(float time)
  {
    // Drains the liquid to 0 over the given time, starting from its current level.
    StopAllCoroutines();
    StartCoroutine(FillLiquid(0, time));
  }

  public void Reset()
  {
    // Plays the reset sound and flashes in the current colour, then drains to level 0; level 0
    // does not change m_currentColour.
    WingroveAudio.WingroveRoot.Instance.PostEvent(m_audioEventReset);

    TriggerFlashEffect();
    SetFillLevel(0, BoardEffects.EffectColor.None);
  }

  public void TriggerFlashEffect()
  {
    m_flashEffect.TriggerEffect(Vector3.zero, Vector3.zero, 1.0f, m_currentColour);
  }

  public Transform GetBoltEffectSource()
  {
    return m_boltEffectSource;
  }

  public void TriggerSmokeEffect()
  {
    m_smokeEffect.TriggerEffect(Vector3.zero, Vector3.zero, 1.0f, m_currentColour);
  }

  /// <summary>
  /// Only level 3 starts this. Any later SetFillLevel or ExpendLiquid call runs StopAllCoroutines and cancels it
  /// before it reaches Reset.
  /// </summary>
  IEnumerator PostComboPause()
  {
    yield return new WaitForSeconds(m_postComboPause);

    Reset();

    yield return null;
  }

  public void SetFillLevel(int fillLevel, BoardEffects.EffectColor fillColor)
  {
    // Only positive levels recolour the effects and store the colour; 0, -1 and other values keep
    // the previous colour.
    if(fillLevel > 0)
    {
      m_currentColour = fillColor;

      foreach(SetFXProperty setFXProp in m_colorSetters1)
      {
        setFXProp.SetProperties(fillColor);
      }
      foreach(SetFXProperty setFXProp in m_colorSetters2)
      {
        setFXProp.SetProperties(fillColor);
      }
      foreach (SetFXProperty setFXProp in m_colorSetters3)
      {
        setFXProp.SetProperties(fillColor);
      }
    }

    switch(fillLevel)
    {
      // Instant idle state: no coroutines, empty liquid, default sprites and animation, eyes
      // hidden and no particles.
      case -1:
        StopAllCoroutines();
        ClearLiquidInstant();
        SetSprites(BoardEffects.EffectColor.None);
        m_fillParticles1.Clear();
        m_fillParticles2.Clear();

        GetComponent<Animation>().Play(m_animFillDefault.name);
        ArmsDefault();
        MouthGrin();
        EyesShow(0);

        m_fillParticles1.enableEmission = false;
        m_fillParticles2.enableEmission = false;

        m_fillParticles1.Clear();
        m_fillParticles2.Clear();

        break;
      // Drains over one second back to the resting pose with the eyes shown.
      case 0:
        StopAllCoroutines();
        StartCoroutine(FillLiquid(0, 1f));
        SetSprites(BoardEffects.EffectColor.None);

        GetComponent<Animation>().CrossFade(m_animFill0.name, 0.25f);
        ArmsDefault();
        MouthGrin();
        EyesShow(1);

        m_fillParticles1.enableEmission = false;
        m_fillParticles2.enableEmission = false;

        m_fillParticles1.Clear();
        m_fillParticles2.Clear();

        break;
      // First step: fills one band over one second, and only the first particle system emits.
      case 1:
        StopAllCoroutines();
        StartCoroutine(FillLiquid(1, 1));
        GetComponent<Animation>().CrossFade(m_animFill1.name, 0.25f);
        MouthGrin();
        ArmsDefault();
        EyesShow(1);

        m_fillParticles1.enableEmission = true;
        m_fillParticles2.enableEmission = false;

        m_fillParticles2.Clear();

        WingroveAudio.WingroveRoot.Instance.PostEvent(m_audioEventFill01);

        break;
      // Second step: reaching arms and tongue out, and only the second particle system emits.
      case 2:
        StopAllCoroutines();
        StartCoroutine(FillLiquid(2, 1f));
        GetComponent<Animation>().CrossFade(m_animFill2.name, 0.25f);
        MouthTongueOut();
        ArmsReach();
        EyesShow(1);

        m_fillParticles1.enableEmission = false;
        m_fillParticles2.enableEmission = true;

        m_fillParticles1.Clear();

        WingroveAudio.WingroveRoot.Instance.PostEvent(m_audioEventFill02);

        break;
      // Full: fills in half a second, cross-fades into the level 3 animation with its loop queued
      // after it, and then starts the pause that resets the cauldron. The pause starts after
      // StopAllCoroutines, so it is not cancelled here.
      case 3:
        StopAllCoroutines();
        StartCoroutine(FillLiquid(3, 0.5f));
        GetComponent<Animation>().CrossFade(m_animFill3.name, 0.1f);
        MouthTongueOut();
        ArmsReachGrasp();
        EyesShow(0);
        GetComponent<Animation>().CrossFadeQueued(m_animFill3Loop.name, 0.1f);
        StartCoroutine(PostComboPause());

        m_fillParticles1.enableEmission = false;
        m_fillParticles2.enableEmission = false;

        m_fillParticles1.Clear();
        m_fillParticles2.Clear();

        WingroveAudio.WingroveRoot.Instance.PostEvent(m_audioEventFill03);

        break;
      // Any other level drains at once, because a zero fill time skips FillLiquid's loop, and
      // returns to the idle pose with the eyes hidden.
      default:
        StopAllCoroutines();
        StartCoroutine(FillLiquid(0, 0f));
        SetSprites(BoardEffects.EffectColor.None);
        m_fillParticles1.Clear();
        m_fillParticles2.Clear();

        GetComponent<Animation>().CrossFade(m_animFill0.name, 0.25f);
        ArmsDefault();
        MouthGrin();
        EyesShow(0);

        m_fillParticles1.enableEmission = false;
        m_fillParticles2.enableEmission = false;

        break;
    }
  }
}
