/*
 * Moves a 2D body around a planet: Update turns the body so its up axis faces Planet and latches
 * Space presses, and FixedUpdate turns horizontal input and a decaying jump speed into velocity;
 * any collision ends the jump.
 */
using UnityEngine;

public class Movement : MonoBehaviour
{
    public GameObject Planet;
    public Rigidbody2D rig;
    float TangentialSpeed;
    float NormalSpeed;
    bool Jump;
    bool JumpPressed;
    private void Start()
    {
        rig = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        transform.up = Vector3.Slerp(transform.up, (Planet.transform.position - transform.position).normalized, Time.deltaTime * 100);
        if (Input.GetKeyDown(KeyCode.Space))
        {
            JumpPressed = true;
        }
    }
    Vector2 Lastdetla;
    void FixedUpdate()
    {
        
        TangentialSpeed = Input.GetAxis("Horizontal")*10;
        
        if (JumpPressed && !Jump)
        {
            Jump = true;
            NormalSpeed = 5;
        }
        JumpPressed = false;
        if (Jump)
        {
            NormalSpeed -= Time.deltaTime * 5;
        }
        
        // Since up faces the planet, -up points away from it: a jump starts at 5 outward, loses 5
        // per second, and turns inward after one second.
        rig.velocity = -transform.right * TangentialSpeed + -transform.up * NormalSpeed;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(Jump)
        {
            Jump = false;
            NormalSpeed = 0;
        }
    }
}
