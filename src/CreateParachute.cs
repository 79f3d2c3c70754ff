/*
 * Decides, each time CreatePara is called, whether this map piece shows its parachute prop or gets
 * coins instead. DisablePara and EnablePara set the Prop flag and then either park the parachute
 * out of sight or place it near startPos.
 */
using UnityEngine;

public class CreateParachute : MonoBehaviour {

    public static int parachuteCount = 0;

    public GameObject parachute;
    public Transform startPos;

    void OnEnable()//when this map is used the function automatically called!
    {
  
    }

    public void CreatePara()
    {
        // The static counter is shared by every instance, so the call made while it is zero always
        // goes to coins. Later calls show the parachute half the time unless DataManager's
        // isFlyGuide is set.
        if(!DataManager.self.isFlyGuide)
        {
            if (parachuteCount == 0)
            {
                DisablePara();
            }
            else if (Random.Range(0, 2) == 1)
            {
                DisablePara();
            }
            else
            {
                EnablePara();
            }
        }
        else
        {
            DisablePara();
        }
        parachuteCount++;

    }

    void DisablePara()
    {
        // Coins are requested only on this branch, so a piece that shows its parachute gets no
        // coins from this component.
        gameObject.GetComponent<CreateCoins>().CreateCoinsCoroutine();
        Debug.Log("DisablePara");
        parachute.GetComponent<Prop>().isParachuteActive = false;
        parachute.transform.localScale = Vector3.zero;
        parachute.transform.position = startPos.position + Vector3.one * 1000;
    }

    void EnablePara()
    {
        parachute.GetComponent<Prop>().isParachuteActive = true;

        parachute.transform.localScale = Vector3.one * 0.25f;
        parachute.SetActiveRecursively(true);
        // Offsets x and y each by 1 to 3 units with a random sign, since the integer Range
        // excludes 4; z keeps startPos's value.
        parachute.transform.position = startPos.position + new Vector3(Random.Range(1, 4) * RandomSign(), Random.Range(1, 4) * RandomSign(), 0);
    }

    float RandomSign()
    {
        if (Random.Range(0, 2) == 1)
        {
            return 1f;
        }
        return -1f;
    }
}
