/*
 * Drives one unit-spawn button. A click or keypad key spawns the unit through PlayerRespawner,
 * spends iPoint points from PointTimer, empties the gauge and starts a coroutine that refills it
 * over fDelay seconds. Each physics step, FixedUpdate decides whether the button is usable from
 * the point total and, for healer and franken, from whether their count is zero, and it shows or
 * hides the Black overlay to match. OnEnable either locks the button below a stage threshold or
 * sets the level label and the level-scaled refill time. LateUpdate walks the tutorial through its
 * unit steps, one button type per step.
 */
using UnityEngine;
using System.Collections;

public class RespawnButton : MonoBehaviour {
  public UIProgressBar pgb_Gauge;
  public UIEventListener btn_Gauge;
  /// <summary>
  /// Cost in points of one spawn; FixedUpdate requires the PointTimer total to be strictly above
  /// it.
  /// </summary>
  public int iPoint;
  /// <summary>
  /// Refill time in seconds for the gauge; OnEnable and UpgradeCheck overwrite it from fBaseDelay.
  /// </summary>
  public float fDelay;
  public TYPE type;
  public UILabel txt_Point;
  public UILabel txt_Level;
  public UILabel txt_LOCK;
  /// <summary>
  /// The button is locked while the current stage is below iLockLevel - 1.
  /// </summary>
  public int iLockLevel;

  /// <summary>
  /// One clip is picked at random for each spawn.
  /// </summary>
  public AudioClip[] clip_Respawn;
  AudioSource source_Effect;

  public enum TYPE
  {
    dog = 0, mummy = 1, archer = 2, healer = 3, franken =4
  }

  /// <summary>
  /// Per-type key handed to CharacterStats.GetLevel and indexed by (int)type, so its order must
  /// follow TYPE.
  /// </summary>
  string[] sUnitType = new string[] { ",?.", "%,7Iu", ")'2Iiv", " 9.Qqn", ". 7Jdl1" };

  /// <summary>
  /// Black is the unavailable overlay; Respawn and the keypad shortcuts refuse to spawn while it is
  /// active.
  /// </summary>
  public GameObject Black;
  public GameObject Full;
  /// <summary>
  /// Shrunk to 0.9 while unavailable and back to 1 when ready; FixedUpdate treats an x scale other
  /// than 1 as the moment the button becomes ready.
  /// </summary>
  public TweenScale twScale;

  /// <summary>
  /// Tutorial speech bubble, shown and hidden by LateUpdate.
  /// </summary>
  public GameObject Message;
  public GameObject Hand;
  float fBaseDelay;

  void Awake()
  {
    // Unity runs Awake before the first OnEnable, so this copy is taken before any level cut is
    // applied.
    fBaseDelay = fDelay;
  }

  void OnEnable()
  {
    txt_Point.text = iPoint.ToString();
    txt_Point.color = Color.gray;
    Full.SetActive(false);
    // Example: with iLockLevel 5, stages 0 to 3 are locked and stage 4 unlocks. When locked, no
    // click handler is assigned and txt_LOCK stays active, which also makes FixedUpdate skip this
    // button.
    if (int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage())) < iLockLevel - 1)
    {
      txt_LOCK.text = string.Format(Localization.Get("WAVE_CAN"), iLockLevel);
      txt_Level.text = string.Empty;
    }
    else
    {
      btn_Gauge.onClick = Respawn;
      // The stored level is shown plus one, so a stored 0 reads Lv.1.
      txt_Level.text = "Lv." + (int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(sUnitType[(int)type]))) + 1).ToString();
      switch (type)
      {
        case RespawnButton.TYPE.dog:
          // Each shown level cuts the refill time by 0.1 s for the dog and by 0.2 s for the
          // others. A mummy with fDelay 10 at Lv.3 refills in 9.4 s. The cut is taken from the
          // scene's fDelay, so every call gives the same time.
          fDelay = fBaseDelay - (int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(sUnitType[(int)type]))) + 1) * 0.1f;
          break;
        case RespawnButton.TYPE.mummy:
        case RespawnButton.TYPE.archer:
        case RespawnButton.TYPE.healer:
        case RespawnButton.TYPE.franken:
          fDelay = fBaseDelay - (int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(sUnitType[(int)type]))) + 1) * 0.2f;
          break;
      }

      // Created once and reused on later enables; it is registered with VolumeManager on each
      // enable and removed in OnDisable.
      if (null == source_Effect)
      {
        source_Effect = gameObject.AddComponent<AudioSource>();
      }
      source_Effect.playOnAwake = false;
      VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
      txt_LOCK.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// Public entry that refreshes the label and refill time after the unit's level changes; it
  /// repeats OnEnable's calculation without touching the lock state.
  /// </summary>
  public void UpgradeCheck()
  {
    txt_Level.text = "Lv." + (int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(sUnitType[(int)type]))) + 1).ToString();
    switch (type)
    {
      case RespawnButton.TYPE.dog:
        fDelay = fBaseDelay - (int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(sUnitType[(int)type]))) + 1) * 0.1f;
        break;
      case RespawnButton.TYPE.mummy:
      case RespawnButton.TYPE.archer:
      case RespawnButton.TYPE.healer:
      case RespawnButton.TYPE.franken:
        fDelay = fBaseDelay - (int.Parse(TextMeshExtension.Descryption(CharacterStats.GetLevel(sUnitType[(int)type]))) + 1) * 0.2f;
        break;
    }
  }



  void OnDisable()
  {
    VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
  }

  void LateUpdate()
  {
    // States 17, 21, 25, 29 and 33 show a message on the dog, mummy, archer, franken and healer
    // button in turn, and states 19, 23, 27, 31 and 35 hide it again. Each step advances the state
    // by one and sends a Tapjoy event tagged with the state it left. This method never moves 18 or
    // any other even state onward.
    if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 17)
    {
      if (type == TYPE.dog)
      {
        Message.SetActive(true);
        Message.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_UNIT6");
        MonoSingleton<GameDataManager>.inst.Tutorial_State = 18;

        TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "17");
      }
    }
    else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 21)
    {
      if (type == TYPE.mummy)
      {
        Message.SetActive(true);
        Message.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_UNIT7");
        MonoSingleton<GameDataManager>.inst.Tutorial_State = 22;

        TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "21");
      }
    }
    else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 25)
    {
      if (type == TYPE.archer)
      {
        Message.SetActive(true);
        Message.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_UNIT8");
        MonoSingleton<GameDataManager>.inst.Tutorial_State = 26;

        TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "25");
      }
    }
    else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 29)
    {
      if (type == TYPE.franken)
      {
        Message.SetActive(true);
        Message.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_UNIT9");
        MonoSingleton<GameDataManager>.inst.Tutorial_State = 30;

        TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "29");
      }
    }
    else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 33)
    {
      if (type == TYPE.healer)
      {
        Message.SetActive(true);
        Message.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("TUTORIAL_UNIT10");
        MonoSingleton<GameDataManager>.inst.Tutorial_State = 34;

        TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "33");
      }
    }
    else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 19)
    {
      if (type == TYPE.dog)
      {
        Message.SetActive(false);
        MonoSingleton<GameDataManager>.inst.Tutorial_State = 20;

        TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "19");
      }
    }
    else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 23)
    {
      if (type == TYPE.mummy)
      {
        Message.SetActive(false);
        MonoSingleton<GameDataManager>.inst.Tutorial_State = 24;

        TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "23");
      }
    }
    else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 27)
    {
      if (type == TYPE.archer)
      {
        Message.SetActive(false);
        MonoSingleton<GameDataManager>.inst.Tutorial_State = 28;

        TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "27");
      }
    }
    else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 31)
    {
      if (type == TYPE.franken)
      {
        Message.SetActive(false);
        MonoSingleton<GameDataManager>.inst.Tutorial_State = 32;

        TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "31");
      }
    }
    else if (MonoSingleton<GameDataManager>.inst.Tutorial_State == 35)
    {
      if (type == TYPE.healer)
      {
        Message.SetActive(false);
        MonoSingleton<GameDataManager>.inst.Tutorial_State = 36;
        // Leaving the last tutorial step raises the game speed to 1.3.
        Time.timeScale = 1.3f;
        TapjoyUnity.Tapjoy.TrackEvent("TUTORIAL", "STEP", "35");
      }
    }
  }

  void FixedUpdate()
  {
    // Locked buttons are left alone.
    if (txt_LOCK.gameObject.activeSelf)
      return;
    // Outside GAMESTATE.game the overlay and button keep whatever state they last had.
    if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game)
      return;

    // Enough points means strictly more than iPoint: with iPoint 30, a total of 30 still leaves
    // the button grey.
    if (PointTimer.GetPoint() > iPoint)
    {
      // Healer and franken stay unavailable while PlayerRespawner reports one or more of them,
      // whatever the point total.
      if (type == RespawnButton.TYPE.healer)
      {
        if (PlayerRespawner.GetHealerCount() == 0)
        {
          Black.SetActive(false);
          Full.SetActive(true);
          // Plays the ready effect once, on the step the button turns usable with a full gauge,
          // while the scale is still 0.9 from the grey state and the spawn effect is not yet
          // active; setting the scale to 1 below stops a repeat.
          if (twScale.transform.localScale.x != 1 && pgb_Gauge.value == 1 && !transform.Find("spawn").gameObject.activeSelf)
          {
            transform.Find("spawn").gameObject.SetActive(true);

            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COOL);
            transform.Find("spawn").GetComponent<ParticleSystem>().Play();
          }
          twScale.transform.localScale = Vector3.one;
          btn_Gauge.enabled = true;
          txt_Point.color = Color.white;
        }
        else
        {
          Black.SetActive(true);
          Full.SetActive(false);
          twScale.transform.localScale = Vector3.one * 0.9f;
          btn_Gauge.enabled = false;
          txt_Point.color = Color.gray;
        }
      }
      else if (type == TYPE.franken)
      {
        if (PlayerRespawner.GetFrankenCount() == 0)
        {
          btn_Gauge.enabled = true;
          Black.SetActive(false);
          Full.SetActive(true);
          if (twScale.transform.localScale.x != 1 && pgb_Gauge.value == 1 && !transform.Find("spawn").gameObject.activeSelf)
          {
            transform.Find("spawn").gameObject.SetActive(true);

            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COOL);
            transform.Find("spawn").GetComponent<ParticleSystem>().Play();
          }
          twScale.transform.localScale = Vector3.one;
          txt_Point.color = Color.white;
        }
        else
        {
          btn_Gauge.enabled = false;
          Black.SetActive(true);
          Full.SetActive(false);
          twScale.transform.localScale = Vector3.one * 0.9f;
          txt_Point.color = Color.gray;
        }
      }
      else
      {
        // Other unit types need only the points. btn_Gauge can be enabled here while the gauge is
        // still refilling, but Respawn's full-gauge check still blocks the spawn.
        btn_Gauge.enabled = true;
        Black.SetActive(false);
        Full.SetActive(true);
        if (twScale.transform.localScale.x != 1 && pgb_Gauge.value == 1 && !transform.Find("spawn").gameObject.activeSelf)
        {
          transform.Find("spawn").gameObject.SetActive(true);

          MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COOL);
          transform.Find("spawn").GetComponent<ParticleSystem>().Play();
        }
        twScale.transform.localScale = Vector3.one;
        txt_Point.color = Color.white;
      }
    }
    else
    {
      btn_Gauge.enabled = false;
      Black.SetActive(true);
      Full.SetActive(false);
      twScale.transform.localScale = Vector3.one * 0.9f;
      txt_Point.color = Color.gray;
    }
  }

  void Respawn(GameObject go)
  {
    // While refilling, WaitForDelay sets Black on each frame and the gauge is below 1, so a click
    // during the refill is refused.
    if (pgb_Gauge.value == 1 && !Black.activeSelf)
    {
      int iStage = int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.GetCurrentStage()));
      // Stage 0 is the tutorial stage: nothing spawns before state 16, and each unit spawns only
      // from the state where its tutorial step begins, 17 for the dog up to 33 for the healer. A
      // refused click returns before the gauge or points change.
      if (iStage == 0)
      {
        if (MonoSingleton<GameDataManager>.inst.Tutorial_State < 16)
          return;
        switch (type)
        {
          case TYPE.dog:
            if (MonoSingleton<GameDataManager>.inst.Tutorial_State < 17)
              return;
            PlayerRespawner.DogRespawn();
            break;
          case TYPE.mummy:
            if (MonoSingleton<GameDataManager>.inst.Tutorial_State < 21)
              return;
            PlayerRespawner.MummyRespawn();
            break;
          case TYPE.archer:
            if (MonoSingleton<GameDataManager>.inst.Tutorial_State < 25)
              return;
            PlayerRespawner.ArcherRespawn();
            break;
          case TYPE.franken:
            if (MonoSingleton<GameDataManager>.inst.Tutorial_State < 29)
              return;
            PlayerRespawner.FrankenRespawn();
            break;
          case TYPE.healer:
            if (MonoSingleton<GameDataManager>.inst.Tutorial_State < 33)
              return;
            PlayerRespawner.HealerRespawn();
            break;
        }
        // Spending points and starting the refill happen only after the gated spawn went through.
        pgb_Gauge.value = 0;
        SoundPlayManager.playClip(source_Effect, clip_Respawn[Random.Range(0, clip_Respawn.Length)]);
        btn_Gauge.enabled = false;
        PointTimer.UsePoint(iPoint);
        StartCoroutine(WaitForDelay());
      }
      else
      {
        pgb_Gauge.value = 0;
        SoundPlayManager.playClip(source_Effect, clip_Respawn[Random.Range(0, clip_Respawn.Length)]);
        btn_Gauge.enabled = false;
        switch (type)
        {
          case TYPE.dog:
            PlayerRespawner.DogRespawn();
            break;
          case TYPE.mummy:
            PlayerRespawner.MummyRespawn();
            break;
          case TYPE.archer:
            PlayerRespawner.ArcherRespawn();
            break;
          case TYPE.healer:
            PlayerRespawner.HealerRespawn();
            break;
          case TYPE.franken:
            PlayerRespawner.FrankenRespawn();
            break;
        }

        PointTimer.UsePoint(iPoint);
        StartCoroutine(WaitForDelay());
      }
    }
  }

  void Update()
  {
    // Keypad 4 to 8 map to dog, mummy, archer, franken and healer, with the same full-gauge and
    // overlay checks as Respawn.
    if (Input.GetKeyDown(KeyCode.Keypad4) && type == TYPE.dog && pgb_Gauge.value == 1 && !Black.activeSelf)
    {
      pgb_Gauge.value = 0;
      SoundPlayManager.playClip(source_Effect, clip_Respawn[Random.Range(0, clip_Respawn.Length)]);
      btn_Gauge.enabled = false;
      PlayerRespawner.DogRespawn();
      PointTimer.UsePoint(iPoint);
      StartCoroutine(WaitForDelay());
    }
    if (Input.GetKeyDown(KeyCode.Keypad5) && type == TYPE.mummy && pgb_Gauge.value == 1 && !Black.activeSelf)
    {
      pgb_Gauge.value = 0;
      SoundPlayManager.playClip(source_Effect, clip_Respawn[Random.Range(0, clip_Respawn.Length)]);
      btn_Gauge.enabled = false;
      PlayerRespawner.MummyRespawn();
      PointTimer.UsePoint(iPoint);
      StartCoroutine(WaitForDelay());
    }
    if (Input.GetKeyDown(KeyCode.Keypad6) && type == TYPE.archer && pgb_Gauge.value == 1 && !Black.activeSelf)
    {
      pgb_Gauge.value = 0;
      SoundPlayManager.playClip(source_Effect, clip_Respawn[Random.Range(0, clip_Respawn.Length)]);
      btn_Gauge.enabled = false;
      PlayerRespawner.ArcherRespawn();
      PointTimer.UsePoint(iPoint);
      StartCoroutine(WaitForDelay());
    }
    if (Input.GetKeyDown(KeyCode.Keypad7) && type == TYPE.franken && pgb_Gauge.value == 1 && !Black.activeSelf)
    {
      pgb_Gauge.value = 0;
      SoundPlayManager.playClip(source_Effect, clip_Respawn[Random.Range(0, clip_Respawn.Length)]);
      btn_Gauge.enabled = false;
      PlayerRespawner.FrankenRespawn();
      PointTimer.UsePoint(iPoint);
      StartCoroutine(WaitForDelay());
    }
    if (Input.GetKeyDown(KeyCode.Keypad8) && type == TYPE.healer && pgb_Gauge.value == 1 && !Black.activeSelf)
    {
      pgb_Gauge.value = 0;
      SoundPlayManager.playClip(source_Effect, clip_Respawn[Random.Range(0, clip_Respawn.Length)]);
      btn_Gauge.enabled = false;
      PlayerRespawner.HealerRespawn();
      PointTimer.UsePoint(iPoint);
      StartCoroutine(WaitForDelay());
    }
  }

  /// <summary>
  /// Refills the gauge from 0 to 1 over fDelay seconds, advancing only in frames where the state is
  /// GAMESTATE.game.
  /// </summary>
  IEnumerator WaitForDelay()
  {
    while (pgb_Gauge.value < 1)
    {
      if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
      {
        yield return null;
        // Example: fDelay 5 at 60 frames per second adds about 0.0033 per frame, so the gauge
        // fills in about 300 frames. The yield comes first, so the gauge first moves on the frame
        // after the spawn.
        pgb_Gauge.value += Time.deltaTime / fDelay;
        Black.SetActive(true);
        Full.SetActive(false);
        txt_Point.color = Color.gray;
        // Reversed on every filling frame, which keeps the button shrunk until it is full.
        twScale.PlayReverse();
      }
      else
      {
        yield return null;
      }
    }
    // On reaching 1 the button grows back, and the ready sound and particle play.
    txt_Point.color = Color.white;
    twScale.PlayForward();
    MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COOL);
    this.transform.Find("spawn").GetComponent<ParticleSystem>().Play();
  }
}
