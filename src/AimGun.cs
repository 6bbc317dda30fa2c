/*
 * Points a cannon at whatever the mouse is over each frame. The cursor ray is cast up to 100
 * units; the hit point, or the far end of the ray, gets sway scaled by boat speed plus a lift for
 * drop, and is then eased into targetPoint, which the barrel looks at and GetTargetPoint returns.
 */
using UnityEngine;

public class AimGun : MonoBehaviour
{
    public Transform barrelPan;
    public Transform barrel;
    public LayerMask RaycastLayers =~ 0;

   
    private Vector3 targetPoint;
    

    private float timer;

    private PlayerMovement _movement;

    private float _swayYOffset;
    private float _swayXOffset;


    private float _randValX;
    private float _randValY;

    
    public Vector3 GetTargetPoint()
    {
        return targetPoint;
    }

    // Use this for initialization
    void Start()
    {
        // Expects an object named BOTA with a PlayerMovement; that component's speed drives the
        // sway.
        _movement = GameObject.Find("BOTA").GetComponent<PlayerMovement>();      
    }

    // Update is called once per frame
    void Update()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        
        Vector3 aimPoint;
        RaycastHit hit;
        if(Physics.Raycast(ray, out hit, 100f, RaycastLayers))
        {
            aimPoint = hit.point;
        }
        else
        {
            aimPoint = ray.origin + ray.direction * 100f;
        }

        float cannonSpeed = 100f;
        float gravity = 20f;

        float distance = Vector3.Distance(aimPoint, barrel.position);
        float timeToImpact = distance / cannonSpeed;

        //Random shake aiming
        if (timer > 4)
        {
            _randValX = Random.value - 0.5f;
            _randValY = Random.value - 0.5f;
            timer = 0f;
        }

        // Sway is zero when the boat stands still and grows with its speed.
        _swayYOffset = Mathf.Sin(Time.time) * _movement.GetCurrentSpeed();
        _swayXOffset = Mathf.Cos(Time.time * 2.4f) * _movement.GetCurrentSpeed();


        aimPoint += (_swayYOffset * Vector3.up) + (_swayXOffset * Vector3.right);

        // Lifts the aim to allow for drop: 50 units away gives 0.5 s, so 20 × 0.25 = 5 units up.
        aimPoint += gravity * Vector3.up * Mathf.Pow(timeToImpact, 2f);

        // Exponential easing: each frame covers 10 × deltaTime of the gap, about a sixth of it at
        // 60 fps.
        targetPoint += (aimPoint - targetPoint) * Time.deltaTime * 10;

        barrel.LookAt(targetPoint);
        // Flattens the target onto this object's local XZ plane, so the pan only turns about
        // transform.up.
        Vector3 target =  transform.TransformPoint(Vector3.Scale(transform.InverseTransformPoint(targetPoint), new Vector3(1, 0, 1)));

        barrelPan.LookAt(target, transform.up);

        timer = timer + Time.deltaTime;


    }
}
