/*
 * A turn zone that scales itself and adds a trigger box. When the hit collider enters, it enables
 * left, right or both turns according to type, tells PlayerCtrl a turn is required, and then
 * removes itself.
 */
using UnityEngine;

public class TurnCollider : MonoBehaviour {
    public TurnMode type = TurnMode.TRoad;
    private DataManager data;
    PlayerCtrl ctrl;
    // Use this for initialization
    void Start()
    {
        data = DataManager.self;
        ctrl = data.Player.GetComponent<PlayerCtrl>();
        transform.localScale = new Vector3(20f, 10f, 12f);
        BoxCollider collider = gameObject.AddComponent<BoxCollider>();
        collider.center = new Vector3(0f, 0.4f, 0f);
        collider.isTrigger = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "hitCollider")
        {
            if(type == TurnMode.TRoad){
                // A T-road enables both directions; the flags are set here and not cleared by this
                // component.
                data.isLTurnAbled = true;
                data.isRTurnAbled = true;
            }else if(type == TurnMode.Left){
                data.isLTurnAbled = true;
            }else if(type == TurnMode.Right){
                data.isRTurnAbled = true;
            }
            ctrl.SetMustTurn();
            Destroy(this);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "hitCollider")
        {
            // Removing the component on exit as well means the zone acts at most once.
            Destroy(this);
        }
    }
}
