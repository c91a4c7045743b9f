using UnityEngine;

/// <summary> Déplacement de la balle avec le joystick (Dans le plan XZ) </summary>
[RequireComponent(typeof(PlayerHub))]
[RequireComponent(typeof(Rigidbody))]
public class PlayerMovement : MonoBehaviour
{
    [SerializeField]
    private float moveSpeed = 4f;
    [SerializeField]
    private float rotationSpeed = 720f;

    private Quaternion lookRot;

    #region Private
    private PlayerHub _hub;
    private Rigidbody _rb;
    #endregion

    private void Awake()
    {
        _hub = GetComponent<PlayerHub>();
        _rb = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        // Peut bouger
        if (_hub.ControlsEnabled)
        {
            // Init
            float prevVel = _rb.velocity.y;
            // Reusing the current forward tilt keeps LookRotation from flattening the player's
            // pitch.
            float upForce = transform.forward.y;
            // Normalizing makes speed constant regardless of stick deflection, e.g. a half push
            // still moves at moveSpeed.
            Vector2 move = _hub.InputMovement.normalized;

            // Pas de mouvement
            if (move == Vector2.zero)
            {
                ResetVelocity();
                // Rotation keeps easing toward the last look direction even when the stick is
                // idle.
                Rotate();
                return;
            }

            // Mouvement
            Vector3 newDir = new Vector3(move.x, upForce, move.y);
            lookRot = Quaternion.LookRotation(newDir);

            Rotate();

            Vector2 newVelocity = move * moveSpeed;
            // Vertical velocity is preserved so gravity and jumps are not cancelled by movement.
            Vector3 newVelocityVector = new Vector3(newVelocity.x, prevVel, newVelocity.y);
            _rb.velocity = newVelocityVector;
        }
        // Doit pas bouger
        else
        {
            ResetVelocity();
        }
    }

    /// <summary> Arrête le mouvement (conserve le mouvement sur l'axe Y) </summary>
    private void ResetVelocity()
    {
        _rb.velocity = new Vector3(0, _rb.velocity.y, 0);
    }

    /// <summary> Nouvelle rotation du rigidbody </summary>
    private void Rotate()
    {
        // RotateTowards takes degrees, so rotationSpeed is degrees per second.
        float smoothTimeRot = Time.deltaTime * rotationSpeed;
        var newRotation = Quaternion.RotateTowards(transform.rotation, lookRot, smoothTimeRot);

        transform.rotation = newRotation;
    }
}
