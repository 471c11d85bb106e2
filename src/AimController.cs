/*
 * Draws a two-point aiming line from the gun's shoot point along its holder's joystick each
 * LateUpdate, styled once from the global aim settings in Start. It hides the line whenever this
 * gun isn't the one its GunPosition holds or the joystick is idle. gun must be assigned before the
 * first LateUpdate.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;

/// <summary>
/// Контроллер прицела оружия.
/// </summary>
[RequireComponent(typeof(LineRenderer))]
public class AimController : MonoBehaviour
{
    internal GunController gun;
    internal LineRenderer line;

    private void Start()
    {
        AndroidModel.AdInjectLog("xxz   AimController::Start");
        line = GetComponent<LineRenderer>();

        SetLine();
    }

    private void SetLine()
    {
        AndroidModel.AdInjectLog("xxz   AimController::SetLine");
        line.shadowCastingMode = ShadowCastingMode.Off;
        line.material = GlobalController.instance.gameSettings.aimSettings.material;
        line.colorGradient = GlobalController.instance.gameSettings.aimSettings.color;
        line.receiveShadows = false;
        line.sortingLayerName = "bulletTrail";
        line.sortingOrder = 99;
        // Only the start width is set; the end width keeps whatever the LineRenderer was
        // configured with.
        line.startWidth = GlobalController.instance.gameSettings.aimSettings.width;
    }

    private void EnableLine(bool b)
    {
        AndroidModel.AdInjectLog("xxz   AimController::EnableLine");
        if (line.enabled != b)
        {
            line.enabled = b;
        }
    }

    private void DrawLine()
    {
        AndroidModel.AdInjectLog("xxz   AimController::DrawLine");
        var ray = new Ray2D(gun.shootPoint.position, gun.gp.joystick);
        // Ray2D normalizes its direction, so joystick strength does not change the length. With
        // the shoot point at (0,0), joystick (1,0), margin 0.5 and aimLength 5, the line runs from
        // (0.5,0) to (5,0).
        line.SetPosition(0, ray.GetPoint(GlobalController.instance.gameSettings.aimSettings.margin));
        line.SetPosition(1, ray.GetPoint(gun.asset.aimLength));
    }

    private void LateUpdate()
    {
        AndroidModel.AdInjectLog("xxz   AimController::LateUpdate");
        if (gun.gp == null)
        {
            return;
        }

        // Compares the held rigidbody with this gun's own, so a gun lying loose or held by nobody
        // shows no line.
        if (gun.gp.gunRB != gun.rb || gun.gp.joystick == Vector2.zero)
        {
            EnableLine(false);
            return;
        }

        EnableLine(true);
        
        if (line.enabled)
        {
            DrawLine();
        }
    }

    public AimController()
    {
        AndroidModel.AdInjectLog("xxz   AimController::.ctor");
    }
}
