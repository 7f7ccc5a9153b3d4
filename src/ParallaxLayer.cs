using UnityEngine;

/// <summary>
/// Moves the layer by a fraction of the camera's travel from where the camera started.
/// </summary>
public class ParallaxLayer : MonoBehaviour
{
    [SerializeField] private float parallaxMultiplier = 0.5f;
    [SerializeField] private Transform _player;

    private Camera _camera;
    private Vector3 _startPosition;
    private Vector2 _cameraStartPosition;
    private Vector2 _travel;

    void Start()
    {
        _camera = Camera.main;
        _startPosition = transform.position;
        if (_camera != null)
            _cameraStartPosition = _camera.transform.position;

        if (_player == null)
        {
            EncontrarPlayer();
        }
    }

    void Update()
    {
        // _player is not used in the position math; the layer simply waits until an object tagged
        // Player exists.
        if (_player == null)
        {
            EncontrarPlayer();
            if (_player == null)
                return; // ainda não achou, espera
        }

        if (_camera == null)
        {
            _camera = Camera.main;
            if (_camera == null)
                return;
            _cameraStartPosition = _camera.transform.position;
        }

        _travel = (Vector2)_camera.transform.position - _cameraStartPosition;

        // With multiplier 0.5, a camera 10 units right of its start moves the layer 5 units. A
        // multiplier of 1 locks it to the camera, and 0 leaves it fixed.
        Vector2 novaPosicaoXY = (Vector2)_startPosition + _travel * parallaxMultiplier;

        // Keeps the original z so draw depth never changes.
        transform.position = new Vector3(novaPosicaoXY.x, novaPosicaoXY.y, _startPosition.z);
    }

    void EncontrarPlayer()
    {
        GameObject p = GameObject.FindGameObjectWithTag("Player");
        if (p != null)
        {
            _player = p.transform;
        }
    }
}
