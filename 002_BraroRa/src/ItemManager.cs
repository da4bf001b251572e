/*
 * Drives a dropped coin or heart pickup. DropItem places the item above a given position and
 * animates it falling. When the player touches it, it plays a sound, disables its collider and
 * flies toward its HUD counter before hiding. A coin adds its point value to GameDataManager's
 * encrypted clearPrize, and a heart calls PointTimer.UsePoint. The effect AudioSource is
 * registered with VolumeManager as sound while the item is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemManager : MonoBehaviour {
    public enum TYPE
    {
        coin,
        heart
    }
    public TYPE type;
    public AudioClip clip_Eat;
    private AudioSource source_Effect;
    private Vector3 vDropStartPosition;
    private Vector3 vDropEndPosition;
    private Transform tMyTrans;

    /// <summary>
    /// Point value passed to DropItem as text; it is parsed with int.Parse only when a coin is
    /// eaten.
    /// </summary>
    private string strPoint;


    private void OnEnable()
    {
        if(tMyTrans == null)
        {
            tMyTrans = transform;
        }

        if(source_Effect == null)
        {
            // Created only on the first enable, so a re-enabled item reuses the same source.
            source_Effect = gameObject.AddComponent<AudioSource>();
        }
        VolumeManager.AddVolumeController(source_Effect, SOUNDTYPE.SOUND);
        source_Effect.playOnAwake = false;
    }

    private void OnDisable()
    {
        VolumeManager.RemoveVolumeController(source_Effect, SOUNDTYPE.SOUND);
    }
    
    public void DropItem(Vector3 pos, string point)
    {
        strPoint = point;
        // Re-enables the collider that a previous pickup turned off.
        GetComponent<Collider>().enabled = true;
        vDropStartPosition = pos;

        // The end height is random between -11 and -9, and the start is raised 5 units above pos.
        vDropEndPosition = vDropStartPosition.sY(Random.Range(-11f, -9f));
        vDropStartPosition.y += 5f;
        tMyTrans.rotation = Quaternion.identity;
        tMyTrans.position = vDropStartPosition;

        StartCoroutine("Dropping");
    }

    private IEnumerator Dropping()
    {
        float timer = 0f;
        while (tMyTrans.position.y > vDropEndPosition.y )
        {
            yield return null;
            // With the factor 3, the Lerp reaches the end point after about a third of a second.
            timer += Time.deltaTime * 3f;
            tMyTrans.localPosition = Vector3.Lerp(vDropStartPosition, vDropEndPosition, timer);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            SoundPlayManager.playClip(source_Effect, clip_Eat);
            StartCoroutine(EatItem());
            // Disabled at once so that one touch grants the item only once.
            GetComponent<Collider>().enabled = false;
        }
    }

    private IEnumerator EatItem()
    {
        if (type == TYPE.coin)
        {
            Vector3 moneyPos = Camera.main.ScreenToWorldPoint(MonoSingleton<Cross_MoneyShow>.inst.MoneyPopupPos());
            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.COIN_UP);
            // clearPrize is kept encrypted: it is decrypted, parsed, raised by the item's points
            // and encrypted again. For example, 120 plus "30" stores the encryption of "150".
            MonoSingleton<GameDataManager>.inst.clearPrize = TextMeshExtension.Encryption((int.Parse(TextMeshExtension.Descryption(MonoSingleton<GameDataManager>.inst.clearPrize)) + int.Parse(strPoint)).ToString());
            StartCoroutine(Item_Move(gameObject, moneyPos));
        }
        else
        {
            Vector3 heartPos = Camera.main.ScreenToWorldPoint(MonoSingleton<GameInterface>.inst.HeartEndPos());
            StartCoroutine(Item_Move2(gameObject, heartPos));
            MonoSingleton<GameDataManager>.inst.SfxSoundPlay(GameDataManager.SfxAudioClipName.POINT_UP);
            PointTimer.UsePoint(-5f);
        }
        yield return new WaitForSeconds(1f);
    }

    private IEnumerator Item_Move(GameObject gameObject, Vector3 vec3)
    {
        Debug.Log("Positionsdafaewtgadfa : " + gameObject.layer + " Pos2 : " + MonoSingleton<GameDataManager>.inst.test);
        int nCount = 0;
        Vector3 moneyPos = vec3;
        while (Vector2.Distance(gameObject.transform.position, moneyPos) > 3f)
        {
            moneyPos = Camera.main.ScreenToWorldPoint(MonoSingleton<Cross_MoneyShow>.inst.MoneyPopupPos());
            // Each step moves the item 0.01*nCount of the remaining gap, so the pull grows: step
            // 10 covers 10% of the gap, and at step 100 t is 1 and the item lands on the target.
            // The target is recomputed each step from the screen point.
            gameObject.transform.position = BezierCurve(0.01f * nCount, gameObject.transform.position, (moneyPos));
            nCount++;
            yield return new WaitForSeconds(0.01f);
        }
        yield return new WaitForSeconds(0.1f);
        gameObject.SetActive(false);
    }

    private IEnumerator Item_Move2(GameObject gameObject, Vector3 vec3)
    {
        int nCount = 0;
        Vector3 moneyPos = vec3;
        // Hearts stop within 1 unit and coins within 3; the distance uses only x and y.
        while (Vector2.Distance(gameObject.transform.position, moneyPos) > 1f)
        {
            moneyPos = Camera.main.ScreenToWorldPoint(MonoSingleton<GameInterface>.inst.HeartEndPos());
            gameObject.transform.position = BezierCurve(0.01f * nCount, gameObject.transform.position, (moneyPos));
            nCount++;
            yield return new WaitForSeconds(0.01f);
        }
        yield return new WaitForSeconds(0.1f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Despite its name, this is a linear interpolation between two points.
    /// </summary>
    private Vector3 BezierCurve(float t, Vector3 p0, Vector3 p1)
    {
        return (1f - t) * p0 + t * p1;
    }
}
