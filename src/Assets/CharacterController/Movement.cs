using UnityEngine;

public class Movement : MonoBehaviour
{
    public GameObject Planet;
    public Rigidbody2D rig;
    float TangentialSpeed;
    float NormalSpeed;
    bool Jump;
    private void Start()
    {
        rig = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        transform.up = Vector3.Slerp(transform.up, (Planet.transform.position - transform.position).normalized, Time.deltaTime * 100);
    }
    Vector2 Lastdetla;
    void FixedUpdate()
    {
        
        TangentialSpeed = Input.GetAxis("Horizontal")*10;
        
        if (Input.GetKeyDown(KeyCode.Space) && !Jump)
        {
            Jump = true;
            NormalSpeed = 5;
        }
        if (Jump)
        {
            NormalSpeed -= Time.deltaTime * 5;
        }
        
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
