/*
 * A gauge-backed obstacle that OnEnable places at a fixed offset from the player, with its bar
 * refilled to 1. It absorbs Hit messages: each hit lowers the bar by damage divided by the decoded
 * capacity in _damage, and the object deactivates once the bar reaches zero or below.
 */
using TargetPro;
using UnityEngine;

public class Interrupt : MonoBehaviour
{
    public Player player;

    public tk2dUIProgressBar pgb_Gauge;

    public string _damage;

    private Transform tMyTrans;

    private Vector3 vOnPosition;

    private void OnEnable()
    {
        if (this.tMyTrans == null)
        {
            this.tMyTrans = base.transform;
        }
        this.pgb_Gauge.Value = 1f;
        this.vOnPosition = this.player.tMyTrans.position;
        this.vOnPosition.x += 7f;
        this.vOnPosition.y += 4f;
        this.vOnPosition.z -= 5f;
        this.tMyTrans.position = this.vOnPosition;
        this.player.state = CharacterData.ANIMSTATE.skill;
    }

    public void Hit(int damage)
    {
        int capacity = int.Parse(this._damage.Descryption());
        // Example: with a capacity of 200, a hit of 50 removes 0.25, so four such hits empty the
        // full bar.
        this.pgb_Gauge.Value -= (float)damage / capacity;
        if (this.pgb_Gauge.Value <= 0f)
        {
            base.gameObject.SetActive(false);
        }
    }
}
