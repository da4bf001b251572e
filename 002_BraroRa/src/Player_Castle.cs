/*
 * Drives the player's castle archer: it loads stats for its type and level, picks idle animations
 * by level, and fires arrows at tracked enemies. Update counts down the arrow delay and switches
 * to the arrow state when targets exist. The Spine start handler registered in Start then calls
 * SpineFindTarget when the Attack animation begins, and that method configures and launches
 * weapawn_Arrow. Stages below 1 hold the castle on the "em" animation, and Update does nothing
 * there.
 */
using UnityEngine;

using SmoothMoves;

public class Player_Castle : CharacterData
{
    //인스턴스 변수
    public PlayerArrow weapawn_Arrow;

    //메서드

    // Use this for initialization
    public override void Start()
    {
        // Stats come from the stored level for strType, so a later level change takes effect only
        // through UpgradeCheck.
        mData = CharacterStats.GetCharacterData(strType, int.Parse(CharacterStats.GetLevel(strType).Descryption()));

        Debug.Log("strType ? : " + strType.Descryption() + "   Level ? : "+  (int.Parse(CharacterStats.GetLevel(strType).Descryption()) ) + 
                                                                    "mdata ? : " + mData.dataLevel.Descryption());

        base.Start();

        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) < 1)
        {
            this.SpineBoneAnim.state.SetAnimation(0, "em", false);
        }
        else
        {
            // Levels above 9 use the Idle2 pose and queued state, and at those levels
            // SpineFindTarget also sets fire on the arrow.
            if(int.Parse(mData.dataLevel.Descryption()) > 9)
            {
                spineArrowNext = new SpineQueuedPlay("Arrow", "Idle2", ANIMSTATE.idle2);
                this.SpineBoneAnim.AnimationName = "Idle2";
            }else
            {
                spineArrowNext = new SpineQueuedPlay("Arrow", "Idle", ANIMSTATE.delay);
            }


            // Shots are fired when an Attack animation starts rather than in Update, so the arrow
            // leaves in step with the animation.
            SpineBoneAnim.state.Start += (Spine.TrackEntry a) =>
            {
                if (SpineBoneAnim.AnimationName == "Attack")
                {
                    SpineFindTarget(AttackType.Attack);
                }
            };
        }

    }

    public override void OnEnable()
    {
        base.OnEnable();
    }

    // Update is called once per frame
    public override void Update()
    {
        if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) < 1)
        {
            return;
        }

        if (Time.timeScale == 0)
        {
            return;
        }

        // Outside play, a living castle shows idle on a loss and the win pose otherwise. During
        // load it falls through to the next branch and idles.
        if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die && MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.load)
        {
            if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose)
            {
                this.state = ANIMSTATE.idle;
            }
            else
            {
                this.state = ANIMSTATE.win;
            }
            return;
        }
        else if (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game && _state != ANIMSTATE.die)
        {
            this.state = ANIMSTATE.idle;
            return;
        }

        // In a lost game, only a castle already in the die state gets here, because both branches
        // above skip that state.
        if (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose)
        {
            return;
        }

        // Unless an arrow is in progress, the castle rests in the idle pose that matches its
        // level.
        if (tTracker.targets.Count == 0)
        {
            if(_state != ANIMSTATE.arrow)
            {
                if(int.Parse(mData.dataLevel.Descryption()) > 9)
                {
                    state = ANIMSTATE.idle2;
                }
                else
                {
                    state = ANIMSTATE.idle;
                }
            }
        }
        else
        {
            if(_state != ANIMSTATE.arrow)
            {
                if(int.Parse(mData.dataLevel.Descryption()) > 9)
                {
                    state = ANIMSTATE.idle2;
                }
                else
                {
                    state = ANIMSTATE.idle;
                }
            }
        }

        // Counts down in seconds. Once it runs out and targets exist, the nearest enemy becomes
        // tAttackTarget for the coming shot.
        if (fArrowdelayTime > 0)
        {
            fArrowdelayTime -= Time.deltaTime;
        }
        else
        {
            if (tTracker.targets.Count > 0)
            {
                tAttackTarget = CheckNearEnemy();
                state = ANIMSTATE.arrow;
            }
        }
    }

    /// <summary>
    /// Left empty so SmoothMoves trigger events fire no shots; shots go through SpineFindTarget
    /// instead.
    /// </summary>
    public override void FindTarget(SmoothMoves.UserTriggerEvent userTriggerEvent)
    {
    }

    public override void SpineFindTarget(AttackType attackType)
    {
        if(MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.lose)
        {
            return;
        }

        if (attackType == AttackType.Attack)
        {
            Debug.Log("Castle Shot");
            weapawn_Arrow.gameObject.SetActive(true);
            weapawn_Arrow.iDamage = mData.dataArrowDamage.Descryption();
            weapawn_Arrow.isKnockback = true;

            if(int.Parse(mData.dataLevel.Descryption()) > 9)
            {
                weapawn_Arrow.isFire    = true;
            }

            // Freeze chance is 29 plus the level, in percent: at level 5 rolls 0 to 33 out of 0 to
            // 99 pass, which is 34%. Both outcomes are written, so the previous shot's freeze
            // setting on the reused arrow does not carry over.
            if(UnityEngine.Random.Range(0, 100) < 29 + int.Parse(mData.dataLevel.Descryption()))
            {
                weapawn_Arrow.isFreeze  = true;
            }else
            {
                weapawn_Arrow.isFreeze  = false;
            }

            weapawn_Arrow.Shot(tAttackTarget);
        }    
    }

    /// <summary>
    /// Repeats the stat load and animation setup from Start, without calling base.Start or adding
    /// another Spine handler.
    /// </summary>
    public void UpgradeCheck()
    {
        mData = CharacterStats.GetCharacterData(strType, int.Parse(CharacterStats.GetLevel(strType).Descryption()));

        if(int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) < 1)
        {
            this.SpineBoneAnim.state.SetAnimation(0, "em", false);
        }else
        {
            if(int.Parse(mData.dataLevel.Descryption()) > 9)
            {
                spineArrowNext = new SpineQueuedPlay("Arrow", "Idle2", ANIMSTATE.idle2);
                this.SpineBoneAnim.AnimationName = "Idle2";
            }else
            {
                spineArrowNext = new SpineQueuedPlay("Arrow", "Idle", ANIMSTATE.delay);
            }
        }
    }
}
