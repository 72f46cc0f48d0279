using UnityEngine;

/// <summary>
/// Flies on two touch sides (or a gamepad): both climb, one tilts that way and carries it that way
/// at its height, none descends. Stands landed at y 0; a touchdown tilted past 30 degrees destroys
/// it. Moves only through its Rigidbody's velocity, so frozen axes hold.
/// </summary>
public class Helicopter : MonoBehaviour
{
    public HelicopterInfo.eType Type;
    public bool isLanded = true;

    const float ClimbSpeed = 10f;
    const float FallSpeed = 6f;
    const float TravelSpeed = 15f;
    const float MaxTilt = 45f;
    const float TiltSpeed = 90f;
    const float LevelSpeed = 60f;
    const float CrashTilt = 30f;

    public HelicopterInfo Info
    {
        get { return HelicopterInfo.GetHelicopterInfo(Type); }
    }

    /// <summary>
    /// Tilt in degrees from level, positive to the left.
    /// </summary>
    public float Tilt
    {
        get
        {
            float z = transform.localEulerAngles.z;
            return z > 180f ? z - 360f : z;
        }
    }

    void Update()
    {
        GameManager gm = CGame.gameManager;
        if (gm == null || !gm.isHeliAlive || gm.state != GameManager.eState.inprogress)
        {
            rigidbody.velocity = Vector3.zero;
            return;
        }

        Vector3 p = transform.position;
        if (p.y <= 0f)
        {
            transform.position = new Vector3(p.x, 0f, p.z);
            if (!isLanded && Mathf.Abs(Tilt) > CrashTilt)
            {
                Crash();
                return;
            }
            isLanded = true;
        }

        bool left = false, right = false;
        if (Tutorial.isInputEnabled)
            ReadInput(out left, out right);

        float tilt = Tilt;
        if (left && !right)
            tilt = Mathf.MoveTowards(tilt, MaxTilt, TiltSpeed * Time.deltaTime);
        else if (right && !left)
            tilt = Mathf.MoveTowards(tilt, -MaxTilt, TiltSpeed * Time.deltaTime);
        else if (!left && !right && User.ControlDifficulty == eControl.amateur)
            tilt = Mathf.MoveTowards(tilt, 0f, LevelSpeed * Time.deltaTime);
        transform.localEulerAngles = new Vector3(0f, 0f, tilt);

        float vy = left && right ? ClimbSpeed : (left || right ? 0f : -FallSpeed);
        if (vy > 0f)
            isLanded = false;
        rigidbody.velocity = isLanded ? Vector3.zero : new Vector3(-TravelSpeed * tilt / MaxTilt, vy, 0f);
    }

    /// <summary>
    /// The sides held, as the tutorial reads them: LEFT/FIRE1 and RIGHT/FIRE2 on a gamepad, else
    /// the first two touches split at half the screen.
    /// </summary>
    void ReadInput(out bool left, out bool right)
    {
        if (ControlManager.IsControllerConnected)
        {
            left = ControlManager.GetButton(ControlManager.eControlButton.LEFT, true) || ControlManager.GetButton(ControlManager.eControlButton.FIRE1, true);
            right = ControlManager.GetButton(ControlManager.eControlButton.RIGHT, true) || ControlManager.GetButton(ControlManager.eControlButton.FIRE2, true);
            return;
        }

        left = right = false;
        for (int i = 0; i < Input.touchCount && i < 2; i++)
        {
            if (Input.touches[i].position.x < Screen.width / 2)
                left = true;
            else
                right = true;
        }
    }

    void Crash()
    {
        CGame.gameManager.isHeliAlive = false;
        rigidbody.velocity = Vector3.zero;
        SoundManager.Instance.PlayExplosion(transform, 1f);
        Destroy(gameObject);
    }
}
