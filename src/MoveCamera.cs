/*
 * Pans the selection camera by mouse drag while CharacterSelectControl shows it. Pressing records
 * the starting point, dragging moves the camera's x within limits, and releasing lets the last
 * frame's movement carry on and decay. Each frame the camera's offset from its starting position
 * is rounded to a character slot and applied through ChangeCharacter. Init must be called before
 * Update uses the camera.
 */
using UnityEngine;

public class MoveCamera : MonoBehaviour
{

    public CharacterSelectControl characterSelect;

    private int _lastCharacter;

    private Vector3 panOrigin = new Vector3(0, 0, 0);
    private Vector3 oldPos = new Vector3(0, 0, 0);

    private float panSpeed = 10.5f;
    private bool _underInertia = false;
    private float _time = 0.0f;
    private float _smoothTime = 2.0f;
    private Vector3 _mouseDelta = Vector3.zero;
    private Vector3 _lastMousePosition = Vector3.zero;

    /// <summary>
    /// Camera start position passed to Init; slot 0 is measured from this point.
    /// </summary>
    private Vector3 _distanceFromTransform;
    public float spacing = 4.5f;

    private Camera _camera;

    public void Init(Vector3 dist)
    {
        _camera = gameObject.GetComponent<Camera>();
        _distanceFromTransform = dist;
    }

    void Update()
    {
        if (!characterSelect._cameraShowing)
        {
            return;
        }

        // Inertia lasts up to _smoothTime (2 s). Each frame it applies the remaining delta, then
        // shrinks it by a lerp factor that grows with elapsed time.
        if (_underInertia && _time <= _smoothTime)
        {
            transform.localPosition += new Vector3(_mouseDelta.x, 0, 0);
            _mouseDelta = Vector3.Lerp(_mouseDelta, Vector3.zero, _time);
            _time += Time.smoothDeltaTime;
        }
        else
        {
            _underInertia = false;
            _time = 0;
            // Hands control back to CharacterSelectControl's follow easing.
            characterSelect.mouseReleased = true;
        }

        float distFromActual = transform.localPosition.x - _distanceFromTransform.x;

        // For example, an offset of 10 with spacing 4.5 gives 2.22, which rounds to slot 2.
        int currentCharacter = (int)Mathf.Round(distFromActual / spacing);

        if (_lastCharacter != currentCharacter && currentCharacter >= 0 && currentCharacter <= characterSelect.charCount)
        {
            characterSelect.ChangeCharacter(currentCharacter);
            _lastCharacter = currentCharacter;
            characterSelect.lastSelected = currentCharacter;
        }

        if (Input.GetMouseButtonDown(0))
        {
            characterSelect.mouseReleased = false;
            _underInertia = false;
            oldPos = transform.localPosition;
            panOrigin = _camera.ScreenToViewportPoint(Input.mousePosition);
        }

        if (Input.GetMouseButton(0))
        {
            // Get the info on how far we panned the mouse
            Vector3 pos = _camera.ScreenToViewportPoint(Input.mousePosition) - panOrigin;
            // Calculate position after panning
            Vector3 destination = oldPos + (-pos * panSpeed);

            // Apply the position to the cameras transform

            if (destination.x < _distanceFromTransform.x - spacing)
            {
                // Limits x to the range from one spacing before the first slot to Length spacings
                // past the start.
                destination = new Vector3(_distanceFromTransform.x - spacing, destination.y, destination.z);
            }
            else if (destination.x > _distanceFromTransform.x + (spacing * characterSelect.characters.Length))
            {
                destination = new Vector3(_distanceFromTransform.x + (spacing * characterSelect.characters.Length), destination.y, destination.z);
            }

            transform.localPosition = new Vector3(destination.x, _camera.transform.localPosition.y, destination.z);

            // This frame's movement is stored so inertia can continue it after release.
            _mouseDelta = _camera.transform.localPosition - _lastMousePosition;
            _lastMousePosition = _camera.transform.localPosition;
        }


        if (Input.GetMouseButtonUp(0))
        {
            _underInertia = true;
        }
    }
}
