/*
 * Builds object pools for a stage's enemies, then spawns from them on timed coroutines. PreLoading
 * must run before StartRespawn, because it fills listEnemy, rc_Enemy and rc_Hero, which every
 * spawn coroutine indexes. The mode is picked in the same order in both methods: dragon mode
 * first, then a numbered wave unless the current stage equals "100".Encryption(), otherwise
 * endless. Wave and dragon spawning pause whenever the game state leaves game. The wave path polls
 * CheckWin and hands off to WinWait, which shows the win screen after an optional review popup or
 * ad. The endless loops run while isRespawn stays true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyRespawner : MonoBehaviour
{
    /// <summary>
    /// Parent for every enemy and hero pool built in PreLoading.
    /// </summary>
    public Transform parent_Enemy;
    /// <summary>
    /// Copied into each wave enemy's SkeletonData or SkelArcherData when its pool is built.
    /// </summary>
    public Vector3 respawnPosition;
    public Transform parent_item;
    public GameObject pf_Money;
    public GameObject pf_Point;
    public GameObject go_Win;
    public GameObject review_popup;

    public UILabel txt_Wave;
    public UILabel txt_WaveNoad;

    /// <summary>
    /// One entry per spawn in the current wave. Entry i is spawned from rc_Enemy[i] after its
    /// respawnTime delay.
    /// </summary>
    List<RespawnEnemy> listEnemy;
    [HideInInspector]
    public ObjectRecycler rc_Money = new ObjectRecycler();
    [HideInInspector]
    public ObjectRecycler rc_Point = new ObjectRecycler();
    /// <summary>
    /// In wave and dragon modes this holds one single-object pool per listEnemy entry. In endless
    /// mode it holds six pools, and the targetSkeleton and targetArcher indices pick among them.
    /// </summary>
    ObjectRecycler[] rc_Enemy;
    ObjectRecycler[] rc_Hero;

    /// <summary>
    /// Endless-mode skeleton pool index. It starts at 2 and rises by one every 20 skeleton spawns,
    /// up to 5.
    /// </summary>
    int targetSkeleton;
    int SkeletonCount;
    int targetArcher;
    int ArcherCount;
    /// <summary>
    /// Upper bound in seconds of the random skeleton delay. It starts at 7 and drops by 1 every 20
    /// spawns, down to 4.
    /// </summary>
    float SkeletonTimer;
    float ArcherTimer;

    /// <summary>
    /// Endless hero stage, which selects the spawn pattern in EndLessHero.
    /// </summary>
    int HeroCount;

    /// <summary>
    /// Set by StartRespawn and cleared by OnEnable. The endless loops and the dragon phase of
    /// DragonMode_Dragon keep running only while it is true.
    /// </summary>
    bool isRespawn;

    /// <summary>
    /// Elapsed dragon-mode time in seconds, formatted into the wave labels by coWaveTime.
    /// </summary>
    float fTime;

    /// <summary>
    /// Swaps each arr[i] with a random index below i; for i of 0, Next(0) returns 0. The array is
    /// changed in place and also returned. The seed is drawn from Unity's generator in 0–99.
    /// </summary>
    int[] Shuffle(int[] arr)
    {
        int randomIndex;
        int temp;
        System.Random rand = new System.Random(Random.Range(0, 100));
        for (int i = 0; i < arr.Length; i++)
        {
            randomIndex = rand.Next(i);
            temp = arr[randomIndex];
            arr[randomIndex] = arr[i];
            arr[i] = temp;
        }
        return arr;
    }   

    void OnEnable()
    {
        isRespawn = false;
    }

    public IEnumerator PreLoading(System.Action onComplete)
    {
        // Each data set is loaded only once, guarded by its isLoad flag.
        if (!EnemyStats.isLoad)
        {
            EnemyStats.LoadData();
        }

        if (!RespawnData.isLoad)
        {
            RespawnData.LoadData();
        }

        yield return null;
        yield return null;

        if (MonoSingleton<GameDataManager>.inst.isDragonMode)
        {
            txt_Wave.text = "0:00:00";
            txt_WaveNoad.text = "0:00:00";

            // Rounds the next wave number up to a multiple of 10 and uses that minus one as the
            // wave index. For example, stage 4 gives 5, so 10 and index 9. Stage 19 gives 20, so
            // index 19. Stage 24 gives 25, so 30 and index 29. Indices are capped at 99.
            int nCurWave = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());
            int nDragonWave = 10;
            if (nCurWave+1 < 10)
            {
                nDragonWave = 10;
            }
            else if((nCurWave + 1)%10 == 0)
            {
                nDragonWave = ((nCurWave + 1) / 10) * 10;
            }
            else
            {
                nDragonWave = ((nCurWave+1)/10+1)*10;
            }
            Debug.Log("nCurWave : " + nCurWave + "     ,   nDragonWave-1 : " + (nDragonWave-1));
            if(nDragonWave < 100)
            {
                RespawnData.GetWaveData(out listEnemy, nDragonWave - 1);
            }
            else
            {
                RespawnData.GetWaveData(out listEnemy, 99);
            }
            
            yield return null;

            rc_Enemy = new ObjectRecycler[listEnemy.Count];
            for (int i = 0; i < rc_Enemy.Length; i++)
            {
                // Each list entry gets its own pool of one object, so rc_Enemy[i] lines up with
                // listEnemy[i].
                rc_Enemy[i] = new ObjectRecycler(listEnemy[i].go_Enemy, 1, parent_Enemy);

                SkeletonData skeletonData = rc_Enemy[i].gameObject.GetComponent<SkeletonData>();
                if (skeletonData != null)
                {
                    skeletonData.respawnPosition = respawnPosition;
                }
                else
                {
                    // Anything without SkeletonData is assumed to carry SkelArcherData.
                    rc_Enemy[i].gameObject.GetComponent<SkelArcherData>().respawnPosition = respawnPosition;
                }
                yield return null;
            }

            rc_Hero = new ObjectRecycler[1];
            rc_Hero[0] = new ObjectRecycler();
            // Dragon mode has one hero pool of 5. DragonMode_Dragon awakens it in growing batches.
            yield return StartCoroutine(rc_Hero[0].ObjectRecyclerThreading((GameObject)Resources.Load("Prefabs/Char/Enemy/" + RespawnData.listEnemyName[36]), 5, parent_Enemy));

        }
        else if(MonoSingleton<GameDataManager>.inst.GetCurrentStage() != "100".Encryption())
        {
            txt_Wave.text = "WAVE " + (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) + 1).ToString();
            txt_WaveNoad.text = "WAVE " + (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) + 1).ToString();

            RespawnData.GetWaveData(out listEnemy, int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()));

            yield return null;

            rc_Enemy = new ObjectRecycler[listEnemy.Count];
            for (int i = 0; i < rc_Enemy.Length; i++)
            {
                rc_Enemy[i] = new ObjectRecycler(listEnemy[i].go_Enemy, 1, parent_Enemy);

                SkeletonData skeletonData = rc_Enemy[i].gameObject.GetComponent<SkeletonData>();
                if (skeletonData != null)
                {
                    skeletonData.respawnPosition = respawnPosition;
                }
                else
                {
                    rc_Enemy[i].gameObject.GetComponent<SkelArcherData>().respawnPosition = respawnPosition;
                }
                yield return null;
            }
        }
        else
        {
            // Endless pools: 0 and 1 hold 20 each and feed EndLessArcher. Pools 2–5 hold 15 each,
            // are loaded from names 29–32 (27 + i), and feed EndLessSkeleton.
            rc_Enemy = new ObjectRecycler[6];
            for (int i = 0; i < rc_Enemy.Length; i++)
            {
                rc_Enemy[i] = new ObjectRecycler();
            }
            yield return StartCoroutine(rc_Enemy[0].ObjectRecyclerThreading((GameObject)Resources.Load("Prefabs/Char/Enemy/" + RespawnData.listEnemyName[8]), 20, parent_Enemy));
            yield return StartCoroutine(rc_Enemy[1].ObjectRecyclerThreading((GameObject)Resources.Load("Prefabs/Char/Enemy/" + RespawnData.listEnemyName[9]), 20, parent_Enemy));
            for (int i = 2; i < rc_Enemy.Length; i++)
            {
                yield return StartCoroutine(rc_Enemy[i].ObjectRecyclerThreading((GameObject)Resources.Load("Prefabs/Char/Enemy/" + RespawnData.listEnemyName[(27 + i)]), 15, parent_Enemy));
            }

            rc_Hero = new ObjectRecycler[2];
            
            for (int i = 0; i < rc_Hero.Length; i++)
            {
                rc_Hero[i] = new ObjectRecycler();
            }
            yield return StartCoroutine(rc_Hero[0].ObjectRecyclerThreading((GameObject)Resources.Load("Prefabs/Char/Enemy/" + RespawnData.listEnemyName[37]), 2, parent_Enemy));
            yield return StartCoroutine(rc_Hero[1].ObjectRecyclerThreading((GameObject)Resources.Load("Prefabs/Char/Enemy/" + RespawnData.listEnemyName[35]), 2, parent_Enemy));

            txt_Wave.text = "ENDLESS";
            txt_WaveNoad.text = "ENDLESS";
        }

        // These pools are started but not yielded on, so onComplete is called without waiting for
        // them.
        StartCoroutine(rc_Money.ObjectRecyclerThreading(pf_Money, 10, parent_item));
        StartCoroutine(rc_Point.ObjectRecyclerThreading(pf_Point, 10, parent_item));

        if (onComplete != null)
            onComplete();
    }

    public void StartRespawn()
    {
        isRespawn = true;
        if (MonoSingleton<GameDataManager>.inst.isDragonMode)
        {
            HeroCount = 0;

            fTime = 0;
            MonoSingleton<GameDataManager>.inst.fDragonTime = 0;
            StartCoroutine("DragonMode_Dragon");
        }
        else if (MonoSingleton<GameDataManager>.inst.GetCurrentStage() != "100".Encryption())
        {
            StartCoroutine("Respawn");
        }
        else
        {
            // The endless difficulty state restarts here on every call. HeroCount is reset only in
            // the dragon branch.
            SkeletonTimer = 7;
            targetSkeleton = 2;
            targetArcher = 0;
            ArcherTimer = 7;
            SkeletonCount = 0;
            ArcherCount = 0;
            StartCoroutine("EndLessSkeleton");
            StartCoroutine("EndLessArcher");
            StartCoroutine("EndLessHero");
        }
    }

    IEnumerator EndLessSkeleton()
    {
        while (isRespawn)
        {
            yield return new WaitForSeconds(Random.Range(2f, SkeletonTimer));
            // The int overload of Random.Range excludes its upper bound, so this always picks pool
            // targetSkeleton.
            rc_Enemy[Random.Range(targetSkeleton, targetSkeleton + 1)].AwakeNext();
            SkeletonCount++;
            // After every 20 spawns the delay bound drops by 1 and the skeleton pool advances.
            // Starting from 7 and 2, the bound reaches 4 after 60 spawns and the index reaches 5
            // after 60.
            if (SkeletonCount > 19)
            {
                SkeletonCount = 0;
                if ((SkeletonTimer -= 1f) < 4)
                {
                    SkeletonTimer = 4f;
                }
                if ((targetSkeleton += 1) > 5)
                {
                    targetSkeleton = 5;
                }
            }
        }
    }

    IEnumerator EndLessArcher()
    {
        while (isRespawn)
        {
            yield return new WaitForSeconds(Random.Range(3f, ArcherTimer));
            rc_Enemy[targetArcher].AwakeNext();
            ArcherCount++;
            // Every 30 spawns the bound drops from 7 toward 4. Once it sits at 4, which first
            // happens after 90 spawns, archers switch from pool 0 to pool 1.
            if (ArcherCount > 29)
            {
                ArcherCount = 0;
                if ((ArcherTimer -= 1f) < 4)
                {
                    ArcherTimer = 4f;
                }
                if(ArcherTimer == 4f)
                {
                    targetArcher = 1;
                }
            }
        }
    }

    IEnumerator EndLessHero()
    {
        yield return new WaitForSeconds(60f);
        while (isRespawn)
        {
            // Stages 0 to 3 use fixed patterns. Any higher HeroCount repeats the last pattern, two
            // heroes from pool 1 spaced 5 seconds apart.
            if (HeroCount == 0)
            {
                Debug.Log("Hero_0");
                rc_Hero[0].AwakeNext();
            }
            else if(HeroCount == 1)
            {
                Debug.Log("Hero_1");
                rc_Hero[1].AwakeNext();
            }
            else if(HeroCount == 2)
            {
                Debug.Log("Hero_2");
                rc_Hero[0].AwakeNext();
                yield return new WaitForSeconds(4f);
                rc_Hero[0].AwakeNext();
            }
            else if(HeroCount == 3)
            {
                Debug.Log("Hero_3");
                rc_Hero[0].AwakeNext();
                yield return new WaitForSeconds(4f);
                rc_Hero[1].AwakeNext();
            }
            else
            {
                Debug.Log("Hero_4");
                rc_Hero[1].AwakeNext();
                yield return new WaitForSeconds(5f);
                rc_Hero[1].AwakeNext();
            }


            // The next stage waits until every hero of both pools is gone, checking every 2
            // seconds, then waits a further 60 seconds.
            while (rc_Hero[0].GetAliveCount() != 0 || rc_Hero[1].GetAliveCount() != 0)
            {
                yield return new WaitForSeconds(2f);
            }
            yield return new WaitForSeconds(60f);
            HeroCount++;
        }
    }

    IEnumerator Respawn()
    {
        int count = 0;
        while (count < listEnemy.Count)
        {
            yield return new WaitForSeconds(listEnemy[count].respawnTime);
            rc_Enemy[count].AwakeNext();
            count++;

            // Spawning holds while the state is win, and then until it returns to game, so pauses
            // and other states delay the remaining entries.
            while (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.win)
            {
                yield return new WaitForEndOfFrame();
            }
            while (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game)
            {
                yield return null;
            }
        }

        bool isCheck = true;
        while (isCheck)
        {
            yield return new WaitForSeconds(.5f);
            // Polled every half second once the whole list has been spawned.
            if(CheckWin())
                isCheck = false;
        }

        while (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.win)
        {
            yield return new WaitForEndOfFrame();
        }

        // Win is declared only if the state is still game, which avoids a second WinWait when the
        // state changed meanwhile. Revive_Win sets the state and starts WinWait without this
        // check.
        if(MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.game)
        {
            PlayerPrefs.SetInt("ContinueFail", 0);
            MonoSingleton<GameInterface>.inst.gameState = GAMESTATE.win;
            StartCoroutine("WinWait");
        }
    } 

    public void Revive_Win()
    {
        MonoSingleton<GameInterface>.inst.gameState = GAMESTATE.win;
        StartCoroutine("WinWait");
    }

    IEnumerator WinWait()
    {
        // WaitForSeconds counts scaled time, so multiplying by timeScale keeps the real delay near
        // 1.5 seconds. For example, at timeScale 2 it waits 3 scaled seconds.
        float wait_time = 1.5f * Time.timeScale;
        yield return new WaitForSeconds(wait_time);

        Debug.Log("Time.realtimeSinceStartup1 : " + Time.realtimeSinceStartup);
        yield return StartCoroutine(MonoSingleton<GameInterface>.inst.WinEvent());
        Debug.Log("Time.realtimeSinceStartup2 : " + Time.realtimeSinceStartup);

        bool bReview = false;
        // The review popup shows only while the "review" preference is 0 and the current stage
        // matches an nReviewStage entry. The comparison uses the encrypted string form of both
        // values.
        if (PlayerPrefs.GetInt("review", 0) == 0)
        {
            for(int i=0; i<MonoSingleton<GameDataManager>.inst.nReviewStage.Length; i++)
            {
                if((MonoSingleton<GameDataManager>.inst.nReviewStage[i]).ToString().Encryption() == MonoSingleton<GameDataManager>.inst.GetCurrentStage())
                {
                    bReview = true;
                    break;
                }
            }
            if (bReview)
            {
                MonoSingleton<AdmobManager>.inst.Banner_Hide2();
                review_popup.SetActive(true);
                // The win screen stays hidden until the popup is closed.
                while (review_popup.activeSelf)
                {
                    yield return new WaitForEndOfFrame();
                }
                go_Win.SetActive(true);

                // Stage 0 never grants a heart, in every branch below.
                if (int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption()) != 0)
                {
                    HeartData.HeartUP();
                }
            }
            else
            {
                int nValue = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());
                // Before the review is done, the ad threshold is nInterstitial_start. After it,
                // the fixed threshold is 9.
                if (PlayerPrefs.GetInt("admob5", 0) == 1 && nValue > MonoSingleton<GameDataManager>.inst.nInterstitial_start)
                {
                    MonoSingleton<AdmobManager>.inst.AdmobOn();
                    float wait_time1 = 0.3f * Time.timeScale;
                    yield return new WaitForSeconds(wait_time1);

                    go_Win.SetActive(true);
                    if (nValue != 0)
                    {
                        HeartData.HeartUP();
                    }
                }
                else
                {
                    go_Win.SetActive(true);
                    if (nValue != 0)
                    {
                        HeartData.HeartUP();
                    }
                }

            }

        }
        else
        {
            int nValue = int.Parse(MonoSingleton<GameDataManager>.inst.GetCurrentStage().Descryption());
            if (PlayerPrefs.GetInt("admob5", 0) == 1 && nValue > 9)
            {
                MonoSingleton<AdmobManager>.inst.AdmobOn();
                float wait_time1 = 0.3f * Time.timeScale;
                yield return new WaitForSeconds(wait_time1);

                go_Win.SetActive(true);
                if (nValue != 0)
                {
                    HeartData.HeartUP();
                }
            }
            else
            {
                go_Win.SetActive(true);
                if (nValue != 0)
                {
                    HeartData.HeartUP();
                }
            }

        }
    }

    public bool CheckWin()
    {
        // Returns true only when no enemy pool has a live object. In dragon mode the hero pools
        // must also be empty.
        bool result = true;
        for (int i = 0; i < rc_Enemy.Length; i++)
        {
            if (rc_Enemy[i].GetAliveCount() > 0)
            {
                result = false;
            }
        }

        if (MonoSingleton<GameDataManager>.inst.isDragonMode)
        {
            for (int i = 0; i < rc_Hero.Length; i++)
            {
                if (rc_Hero[i].GetAliveCount() > 0)
                {
                    result = false;
                }
            }
        }

        return result;
    }

    IEnumerator DragonMode_Dragon()
    {
        int count = 0;
        StartCoroutine("coWaveTime");
        while (count < listEnemy.Count)
        {
            yield return new WaitForSeconds(listEnemy[count].respawnTime);
            rc_Enemy[count].AwakeNext();
            count++;

            while (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.win)
            {
                yield return new WaitForEndOfFrame();
            }
            while (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game)
            {
                yield return null;
            }
        }

        // After the list is spawned, each time the dragon pool is empty a batch is spawned 1
        // second apart, and the batch size grows by one. The first pass spawns none and sets the
        // size to 1, then 1, 2, 3 follow.
        int nDragonCount = 0;
        while(isRespawn)
        {
            if(rc_Hero[0].GetAliveCount() == 0)
            {
                for(int i=0; i<nDragonCount; i++)
                {
                    rc_Hero[0].AwakeNext();
                    yield return new WaitForSeconds(1f);
                }
                nDragonCount++;
            }
            yield return null;
        }
    }


    IEnumerator coWaveTime()
    {
        while (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.dragonEnd)
        {
            while (MonoSingleton<GameInterface>.inst.gameState == GAMESTATE.win)
            {
                yield return new WaitForEndOfFrame();
            }
            while (MonoSingleton<GameInterface>.inst.gameState != GAMESTATE.game)
            {
                yield return null;
            }

            // Counting stops while time is frozen, so the timer does not advance during a zero
            // timeScale.
            while (Time.timeScale == 0f)
            {
                yield return new WaitForEndOfFrame();
            }
            // At timeScale 1 this adds one second per tick.
            fTime += 1f / Time.timeScale;

            MonoSingleton<GameDataManager>.inst.fDragonTime = fTime;
            // Splits the seconds into hours, minutes and seconds. For example, 3725 seconds shows
            // as 1:02:05.
            int fTimeHour = (int)fTime / 3600;
            int fTimeMin = (int)(fTime % 3600) / 60;
            int fTimeSec = (int)(fTime % 60);
            txt_Wave.text = string.Format("{0}:{1:00}:{2:00}", fTimeHour, fTimeMin, fTimeSec);
            txt_WaveNoad.text = string.Format("{0}:{1:00}:{2:00}", fTimeHour, fTimeMin, fTimeSec);

            yield return new WaitForSeconds(1f / Time.timeScale);
        }
    }
}
