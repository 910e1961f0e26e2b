/*
 * Holds compile-time tuning values for the ultralink and tractor beam behaviours, grouped by name
 * prefix.
 */
using UnityEngine;

public class Constants
{
    // custom tunable attributes for the various game objects and/or behaviors
    public const float ULTRALINK_DISTANCE = 32f;
    public const float ULTRALINK_SPEED = 5f;
    public const float ULTRALINK_ANGULAR_SPEED = 32f;
    public const float ULTRALINK_CONVERGENCE_CONE = 70f;
    public const float ULTRALINK_CONVERGENCE_SPEED = 0.5f;
    public const float ULTRALINK_ROTATION_SPEED = 1f;

    public const int TRACTOR_BEAM_SEGMENT_COUNT = 64;
    public const float TRACTOR_BEAM_FIRE_DELAY = 0.5f;
    public const float TRACTOR_BEAM_EXTEND_SPEED = 3f;
    public const float TRACTOR_BEAM_RETRACT_SPEED = 5f;
}
