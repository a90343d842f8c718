/*
 * Pans this object over the ground plane with keyboard axes and left-button drags, and zooms the
 * orthographic Camera on the object named Eye with the scroll wheel. Eye is looked up once in
 * Start and used every frame.
 */
using UnityEngine;

public class IsometricEyeCamera : MonoBehaviour {
    private float mouseTimer = 0;
    private Vector3 lastMousePos = Vector3.zero;
    private GameObject eyeCamera;
    private void Start()
    {
        eyeCamera = GameObject.Find("Eye");
    }
    
    // Update is called once per frame
    void Update () {

        float step = 0f;
        float x = Input.GetAxis("Horizontal");
        float z = Input.GetAxis("Vertical");

        float y = 2f * x;
        float w = 2f * z;

        //-- Faster translating
        if (Input.GetKey(KeyCode.LeftShift))
        {
            // The axes are rotated 45 degrees for the isometric view: Horizontal 1 moves (1, 0,
            // -1) and Vertical 1 moves (1, 0, 1). Shift doubles both. These amounts apply per
            // frame and are not scaled by time.
            transform.Translate(y + w, step, w - y);
        }
        else
        {
            // New uniq variant
            transform.Translate(x + z, step, z - x);
        }

        // Mouse keep down
        if (Input.GetMouseButton(0))
        {
            mouseTimer += Time.deltaTime;
            // lastMousePos is refreshed on every held frame, so panning starts after 0.05 s with a
            // fresh one-frame delta. For example, a 20 pixel drag pans 2 units the opposite way.
            if (mouseTimer > 0.05f)
            {
                Vector3 mousePosDiff = (Input.mousePosition - lastMousePos) / 10.0f;

                transform.Translate(-mousePosDiff.x, 0f, -mousePosDiff.y);
            }
            lastMousePos = Input.mousePosition;
        }
        else
        {
            mouseTimer = 0;
        }

        //--
        if (Input.GetAxis("Mouse ScrollWheel") > 0 && eyeCamera.GetComponent<Camera>().orthographicSize > 4)
        {
            // Steps of 4 from the reset size of 12 keep the size between 4 and 80.
            eyeCamera.GetComponent<Camera>().orthographicSize = eyeCamera.GetComponent<Camera>().orthographicSize - 4;
        }
        if (Input.GetAxis("Mouse ScrollWheel") < 0 && eyeCamera.GetComponent<Camera>().orthographicSize < 80)
        {
            eyeCamera.GetComponent<Camera>().orthographicSize = eyeCamera.GetComponent<Camera>().orthographicSize + 4;
        }

        //-- Middle mouse button resets the zoom
        if (Input.GetKeyDown(KeyCode.Mouse2))
        {
            eyeCamera.GetComponent<Camera>().orthographicSize = 12f;
        }

    }
}
