/*
 * Each physics step pulls the Player-tagged rigidbody toward this object with a force proportional
 * to both masses over the squared distance, as in Newtonian gravity.
 */
using UnityEngine;

public class Attractor : MonoBehaviour {
    private const float G = 66.74f;
    public float Mass;
    private Rigidbody2D Player;

    void Start() {
        // The player is looked up only once, so it must exist with a Rigidbody2D when Start runs.
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate() {
        Attract(Player);
    }

    private void Attract(Rigidbody2D rbtoAttract) {
        var direction = (Vector2)transform.position - rbtoAttract.position;
        var distance = direction.magnitude;

        // Example: Mass 10, player mass 1 and distance 2 give 66.74 × 10 / 4 = 166.85.
        var forceMagnitude = G * (Mass * rbtoAttract.mass) / Mathf.Pow(distance, 2);
        Vector2 force = direction.normalized * forceMagnitude;

        rbtoAttract.AddForce(force);
    }
}
