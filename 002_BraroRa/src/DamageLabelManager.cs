/*
 * Shows floating damage or heal numbers on the NGUI layer. Awake hands the label prefab to an
 * ObjectRecycler coroutine. Each HitEvent takes the recycler's next free object, projects the hit
 * point from the main camera into NGUI space, sets text and colour by the sign of the damage, and
 * replays the label's position, colour and scale tweens.
 */
using UnityEngine;
using System.Linq;

public class DamageLabelManager :  MonoSingleton<DamageLabelManager>
{
    public Camera       nguiCamera;
    public GameObject   pf_DamageLabel;
    
    ObjectRecycler      rc_DamageLabel  = new ObjectRecycler();
    private void Awake()
    {
        // Passes the prefab, the count 50 and this transform to the recycler; HitEvent relies on
        // nextFree having an object to hand out.
        StartCoroutine(rc_DamageLabel.ObjectRecyclerThreading(pf_DamageLabel, 50, transform));
    }

    public void HitEvent(int damage, Vector3 fromPos)
    {
        Vector3 screenPos   = Camera.main.WorldToScreenPoint(fromPos);
        Vector3 worldPos    = nguiCamera.ScreenToWorldPoint(screenPos).pY(-5000);
        // Scales the point by the reciprocal of the parent's x scale, so a scale of 0.002
        // multiplies it by 500.
        Vector3 labelPos    = worldPos * (1/nguiCamera.transform.parent.localScale.x);

        GameObject damageObject     = rc_DamageLabel.nextFree;
        // Positive damage shows as "-N" in red. Zero or negative damage shows its absolute value
        // in green, so -30 displays "30".
        if (damage > 0)
        {
            damageObject.GetComponent<UILabel>().text = "-" + damage.ToString();
            damageObject.GetComponent<UILabel>().color = Color.red.sA(1f);
            damageObject.GetComponent<TweenColor>().from = Color.red.sA(1);
            damageObject.GetComponent<TweenColor>().to = Color.red.sA(0);
        }
        else
        {
            damageObject.GetComponent<UILabel>().text = Mathf.Abs(damage).ToString();
            damageObject.GetComponent<UILabel>().color = Color.green.sA(1f);
            damageObject.GetComponent<TweenColor>().from = Color.green.sA(1);
            damageObject.GetComponent<TweenColor>().to = Color.green.sA(0);
        }
        damageObject.GetComponent<TweenPosition>().from = labelPos;
        damageObject.GetComponent<TweenPosition>().to = labelPos.pY(50);

        // Tweens are rewound before the object is activated and then played forward, so a reused
        // label starts again from labelPos at full alpha.
        damageObject.GetComponent<TweenPosition>().ResetToBeginning();
        damageObject.GetComponent<TweenColor>().ResetToBeginning();
        damageObject.GetComponent<TweenScale>().ResetToBeginning();

        damageObject.SetActive(true);

        damageObject.GetComponent<TweenPosition>().PlayForward();
        damageObject.GetComponent<TweenScale>().PlayForward();
        damageObject.GetComponent<TweenColor>().PlayForward();
    }
}
