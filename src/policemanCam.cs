/*
 * Keeps this camera framing the officer and the thief every LateUpdate. It places the camera at
 * their midpoint plus posOffset, aims it at that midpoint, and widens the field of view as they
 * move apart.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using StarterAssets;

public class policemanCam : MonoBehaviour
{
    public GameObject PoliceMan;
    public GameObject Theif;
    public Vector3 posOffset;
    public float maxZoomOut;
    public float maxZoomIn;



    
    void Start()
    {
        SetCamPosition();
    }

    void OnEnable()
    {
        SetCamPosition();
    }

    void LateUpdate()
    {
        SetCamPosition();
    }

    public void  SetCamPosition()
    {

        var bounds = new Bounds(PoliceMan.transform.position, Vector3.zero);
        bounds.Encapsulate(PoliceMan.transform.position);

        bounds.Encapsulate(Theif.transform.position);
        Vector3 midPoint = bounds.center;
        Vector3 camPos = midPoint + posOffset;
        // The bounds hold just the two points, so their diagonal is the distance between them. Two
        // characters 30 units apart give a field of view of 30, clamped between maxZoomIn and
        // maxZoomOut.
        float boundsSize = bounds.size.magnitude;

        transform.GetComponent<Camera>().fieldOfView = Mathf.Clamp(boundsSize, maxZoomIn, maxZoomOut);
        transform.position = camPos;

        // Make the camera look at the midpoint
        transform.LookAt(midPoint);


    }


}
