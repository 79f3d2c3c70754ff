/*
 * Spawns a power-up prop at createPoint when a time-based random roll succeeds, choosing among the
 * power-ups the player has upgraded. crateProp first asks isCreateProp, then collects the unlocked
 * kinds and either picks one at random or uses the configured type. It instantiates the matching
 * entry of DataManager.self.props, and destroyProp removes the last one spawned.
 */
using UnityEngine;

public class CreateProps : MonoBehaviour {
	
	public Transform createPoint;
	private GameObject prop;
	public PropType type;
	public bool isRandom=true;

    public static GameObject[] props;

    /// <summary>
    /// Static, so every instance shares one cooldown; it is reset by each Start, each successful
    /// roll and each spawn.
    /// </summary>
    private static float timer;
	// Use this for initialization
	void Start () {
	    timer = Time.time;
	}

    void crateProp()
    {
        if (isCreateProp())
        {
            // Filled from the front with 0 for magnet, 1 for accel and 2 for invisible, and id
            // ends as the count of unlocked kinds. For example, with only accel and invisible
            // upgraded the list starts {1,2} and id is 2.
            int[] allProps = new int[3];
            int id = 0;
            if (DataManager.self.LevelMagnet > 0)
            {
                allProps[id] = 0;
                id++;
            }
            if (DataManager.self.LevelAccel > 0)
            {
                allProps[id] = 1;
                id++;
            }
            if(DataManager.self.LevelInvisible > 0)
            {
                allProps[id] = 2;
                id++;
            }
            int createProp = -1;
            // With nothing unlocked or isRandom off, this falls back to the fixed type. That still
            // gives -1 if that kind isn't upgraded, or if type is some other kind, so nothing
            // spawns.
            if (isRandom&&id>0)
            { 
                createProp = Random.Range(0, id);
                createProp=allProps[createProp];
            }
            else
            {
                switch (type)
                {
                    case PropType.Magnet:
                        if (DataManager.self.LevelMagnet > 0)
                        {
                            createProp = 0;
                        }
                        break;
                    case PropType.Accel:
                        if (DataManager.self.LevelAccel > 0)
                        {
                            createProp = 1;
                        }
                        break;
                    case PropType.Invisible:
                        if (DataManager.self.LevelInvisible > 0)
                        {
                            createProp = 2;
                        }
                        break;
               }
            }
            if (createProp >= 0)
            {
                prop = (GameObject)Instantiate(DataManager.self.props[createProp].gameObject, createPoint.position, createPoint.rotation);
                timer = Time.time;
            }
        }
    }

    /// <summary>
    /// Needs more than 50 seconds since the timer, then succeeds with probability (elapsed - 50) /
    /// elapsed. For example, 100 seconds elapsed gives a 50% chance. A success resets the timer.
    /// </summary>
    bool isCreateProp()
    {
        if (Time.time - timer >50)
        {
            if (Random.Range(0f, Time.time - timer) > 50)
            {
                timer = Time.time;
                return true;
            }
                
            
        }
        return false;
    }

    void destroyProp()
    {
        if (prop != null)
            Destroy(prop);
    }
}
