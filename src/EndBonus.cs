/*
 * Finish zone that applies its coin multiplier once when the ragdoll enters, then ends the game.
 * Applying it marks every EndBonus in the scene as used, so only the first zone reached pays out.
 */
using UnityEngine;

public class EndBonus : MonoBehaviour {

    [System.Serializable]
    public enum Bonus
    {
        None,
        DoubleReward,
        TripleReward
    }

    public Bonus bonus;
    public bool appliedBonus;

	// Use this for initialization
	void Start () {
        appliedBonus = false;
	}
	
    void OnTriggerEnter(Collider c)
    {
        
        // Accepts both spellings of the tag.
        if (c.gameObject.tag == "ragdoll" || c.gameObject.tag == "Ragdoll")
        {
            if (!appliedBonus)
            {
                ApplyBonus();
                GameManager.instance.GameOver();
            }
        }

    }

    void ApplyBonus()
    {

        appliedBonus = true;

        EndBonus[] otherBonus = FindObjectsOfType<EndBonus>();
        foreach (EndBonus e in otherBonus)
            e.appliedBonus = true;

        // Each multiplier runs before GameOver because GameOver writes the coin total to storage.
        switch(bonus)
        {
            case Bonus.DoubleReward:
                GameManager.instance.DoubleReward();
                GameManager.instance.GameOver();
                break;

            case Bonus.TripleReward:
                GameManager.instance.TripleReward();
                GameManager.instance.GameOver();
                break;

            case Bonus.None:
                GameManager.instance.GameOver();
                break;
        }

    }

}
