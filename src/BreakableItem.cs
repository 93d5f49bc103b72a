/*
 * Tracks how much impact an object can still take and credits the last player to touch it for
 * damage and breakage. Collisions pass the crediting Character along, either from a character or
 * from another breakable item, and then subtract the impact speed from a remaining budget. Hits
 * that leave some budget award a small score. The hit that empties it calls Kill, which scores,
 * detaches the child bodies at the parent's velocity and destroys the item.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreakableItem : MonoBehaviour
{
    public float BreakingForce = 10.0f;
    /// <summary>
    /// Remaining budget: starting at 10, hits of speed 4 and 7 leave 6 and then -1, so the second
    /// hit breaks the item.
    /// </summary>
    float CurrentBreakingForce = 10.0f;
    
    Rigidbody2D RBody;

    //Scoring
    [Header("Damage")]
    public float DamageScoreMin = 10.0f;
    public float DamageScoreMax = 40.0f;
    [Header("Breakage")]
    public float BreakScoreMin = 100.0f;
    public float BreakScoreMax = 400.0f;

    List<Rigidbody2D> ChildRBodies = new List<Rigidbody2D>();
    Character LastTouchingCharacter = null;
    bool IsBroken = false;

    void Start()
    {
        CurrentBreakingForce = BreakingForce;
        RBody = GetComponent<Rigidbody2D>();
        ChildRBodies.AddRange(GetComponentsInChildren<Rigidbody2D>());
        // GetComponentsInChildren includes the item's own body, so it is removed to leave only the
        // pieces.
        ChildRBodies.Remove(RBody);
    }

    public void Kill()
    {
        // Destroy waits for the end of the frame, so a second hit in the same physics step must not
        // break and score the item again.
        if (IsBroken) return;
        IsBroken = true;

        Debug.Log("Kill");
        CurrentBreakingForce = 0;
        LastTouchingCharacter.AddScore(transform.position,Random.Range(BreakScoreMin,BreakScoreMax));
        foreach (Rigidbody2D rb in ChildRBodies)
        {
            rb.transform.SetParent(null);
            rb.simulated = true;   
            rb.velocity = RBody.velocity;
        }
        Destroy(gameObject);
    }

    public void DoDamage(float Normal)
    {
        LastTouchingCharacter.AddScore(transform.position,Random.Range(DamageScoreMin,DamageScoreMax));
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.rigidbody != null)
        { 
            string Layer = LayerMask.LayerToName(collision.rigidbody.gameObject.layer).ToLower();

            if (Layer == "character")
                LastTouchingCharacter = collision.rigidbody.GetComponent<Character>();
            else if (collision.rigidbody.GetComponent<BreakableItem>() != null && collision.rigidbody.GetComponent<BreakableItem>().LastTouchingCharacter != null)
                LastTouchingCharacter = collision.rigidbody.GetComponent<BreakableItem>().LastTouchingCharacter;
        }

        // No score or wear is applied until some character is known.
        if (LastTouchingCharacter != null)
        {
            float Force = collision.relativeVelocity.magnitude;
            CurrentBreakingForce -= Force; 
            
            if (CurrentBreakingForce <= 0)
                Kill();
            else
                DoDamage(Force / BreakingForce);
        }
    }
}
