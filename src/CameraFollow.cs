/*
 * Keeps the camera's x tied to a tracked object minus an offset and moves it only toward larger x
 * unless VIP mode is on; y and z stay where the camera is. Align snaps x at once on every enable,
 * and Start may first scale the offset to the screen's aspect.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [SerializeField] private Transform trackingObject;
    
    [SerializeField] private Vector2 sourceAspect;
    [SerializeField] private Vector3 offset;
    
    [SerializeField] private bool offsetByAspect;
    
    public static CameraFollow Instance { get; private set; } 

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
        Instance = this;
        
        // OnEnable runs before Start, so the first Align uses the offset before any aspect
        // scaling.
        Align();
    }

    private void Start()
    {
        if (offsetByAspect)
        {
            float aspect = (float)Screen.height / Screen.width;
            
            // Example: a sourceAspect of (9, 16) gives 1.778; a 1080x2400 screen gives 2.222, so
            // mult is 0.8 and every axis of the offset shrinks by a fifth.
            float mult = (sourceAspect.y / sourceAspect.x) / aspect;
            offset *= mult;
        }
        
        Debug.Log(offset);
    }

    private void LateUpdate()
    {
        Vector3 targetPos = trackingObject.position - offset;
        Vector3 pos = transform.position;

        // The camera never moves back toward smaller x, except in VIP mode, where it follows in
        // both directions.
        if (pos.x < targetPos.x || GameManager.Instance.VipModeEnabled) 
        {
            pos.x = targetPos.x;
        }

        transform.position = pos;
    }

    public void Align()
    {
        // Align places the camera at the offset position at once, so the forward-only follow
        // starts from there.
        Vector3 targetPos = trackingObject.position - offset;
        Vector3 pos = transform.position;

        pos.x = targetPos.x;
        
        transform.position = pos;
    }
}
