/*
 * Plays the intro story. Seven sprites cross-fade in order, each with a caption that fades in,
 * stays and fades out, while the camera drifts to a matching position and the music fades in. A
 * mouse press at any time, or the end of the sequence, calls Complete. Complete records the intro
 * as seen in PlayerPrefs, raises the static onComplete and destroys the object. sprite, comment
 * and CameramovePosition each need at least seven entries.
 */
using UnityEngine;
using System.Collections;

public class OpenningManager : MonoBehaviour {
    public SysFontText text;
    public tk2dSprite[] sprite;
    public string[] comment;
    public Camera _cam;
    public Vector3[] CameramovePosition;
    AudioSource source_Bgm;

    public AudioClip clip_Bgm;
    public static System.Action onComplete;

    private void OnEnable()
    {
        if (source_Bgm == null)
        {
            source_Bgm = gameObject.AddComponent<AudioSource>();
        }
        source_Bgm.playOnAwake = false;
        // Registered as music so that the music volume setting applies to the intro track.
        VolumeManager.AddVolumeController(source_Bgm, SOUNDTYPE.MUSIC);
    }

    private void OnDisable()
    {
        VolumeManager.RemoveVolumeController(source_Bgm, SOUNDTYPE.MUSIC);
    }

    private void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            // Stops the sequence and all fades before Complete destroys the object.
            StopAllCoroutines();
            Complete();
        }
    }

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);

        StartCoroutine(SoundPlayManager.fadeIn(source_Bgm, clip_Bgm, 5f, null, VolumeManager.volume_MUSIC));

        StartCoroutine(CameraMoving(0));
        // Each View yields until its caption has faded out, so scenes play strictly in order while
        // the camera moves run alongside.
        yield return StartCoroutine(View(null, sprite[0], comment[0]));
        StartCoroutine(CameraMoving(1));
        yield return StartCoroutine(View(sprite[0], sprite[1], comment[1]));
        StartCoroutine(CameraMoving(2));
        yield return StartCoroutine(View(sprite[1], sprite[2], comment[2]));
        StartCoroutine(CameraMoving(3));
        yield return StartCoroutine(View(sprite[2], sprite[3], comment[3]));
        StartCoroutine(CameraMoving(4));
        yield return StartCoroutine(View(sprite[3], sprite[4], comment[4]));
        StartCoroutine(CameraMoving(5));
        yield return StartCoroutine(View(sprite[4], sprite[5], comment[5]));
        StartCoroutine(CameraMoving(6));
        yield return StartCoroutine(View(sprite[5], sprite[6], comment[6]));
        // The last call only fades out sprite 6, and the 3.2 second wait gives it time before
        // Complete.
        StartCoroutine(View(sprite[6], null, string.Empty));
        yield return new WaitForSeconds(1.6f + 1.6f);
        Complete();
    }

    private void Complete()
    {
        PlayerPrefs.SetInt("intro", 1);
        if(onComplete != null)
        {
            onComplete();
        }
        // Runs only after the listeners have been called, so they still see this object.
        DestroyImmediate(gameObject);
    }

    private IEnumerator View(tk2dSprite pre, tk2dSprite next, string str)
    {
        if(pre != null)
        {
            StartCoroutine(FadeOut(pre));
        }
        if(next != null)
        {
            StartCoroutine(FadeIn(next));
        }

        // One View lasts about 0.8 + 1.25 + 7.42 + 0.8 = 10.27 seconds, because StringFadeIn at
        // rate 0.8 takes 1.25 seconds.
        yield return new WaitForSeconds(0.8f);

        text.Text = str;
        yield return StartCoroutine(StringFadeIn(str));

        yield return new WaitForSeconds(7.42f);
        StartCoroutine(StringFadeOut(str));
        yield return new WaitForSeconds(0.8f);

    }

    private IEnumerator StringFadeOut(string str)
    {
        float timer = 0f;

        // Color.Lerp clamps its factor, so alpha reaches exactly 0 and the loop ends.
        while( text.FontColor.a > 0f)
        {
            yield return null;
            timer += Time.deltaTime * 0.8f;
            text.FontColor = Color.Lerp(Color.white, Color.clear, timer);
        }
    }

    private IEnumerator StringFadeIn(string str)
    {
        float timer = 0f;
        while (text.FontColor.a < 1f)
        {
            yield return null;
            timer += Time.deltaTime * 0.8f;
            text.FontColor = Color.Lerp(Color.clear, Color.white, timer);
        }
    }

    private IEnumerator FadeIn(tk2dSprite spr)
    {
        float timer = 0f;
        while (spr.color.a < 1f)
        {
            yield return null;
            // Sprites fade in over 1 second, while fade-outs at rate 0.8 take 1.25 seconds.
            timer += Time.deltaTime;
            spr.color = Color.Lerp(Color.clear, Color.white, timer);
        }
    }

    private IEnumerator FadeOut(tk2dSprite spr)
    {
        float timer = 0f;
        while (spr.color.a > 0f)
        {
            yield return null;
            timer += Time.deltaTime * 0.8f;
            spr.color = Color.Lerp(Color.white, Color.clear, timer);
        }
    }

    private IEnumerator CameraMoving(int index)
    {
        float timer = 0f;
        Vector3 vStartPosition = _cam.transform.localPosition;
        while(timer < 1f)
        {
            yield return null;
            // At rate 0.08 a camera move takes 12.5 seconds, and each move starts from wherever
            // the camera is when it is called.
            timer += Time.deltaTime * 0.08f;
            _cam.transform.localPosition = Vector3.Lerp(vStartPosition, CameramovePosition[index], timer); 
        }
    }
}
