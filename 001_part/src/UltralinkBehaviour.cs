using UnityEngine;

/// <summary>
/// One ultralink type's prefabs and habits, loaded by UltralinkController from "Ultralinks/".
/// </summary>
public class UltralinkBehaviour : ScriptableObject
{
    public UltralinkType Type;
    public GameObject ControllerPrefab;
    public GameObject ModelPrefab;
    public float Speed;
    public UltralinkMovementType MovementType;
    public UltralinkSpawnLocation SpawnLocation;
    public bool CanStealth;
    public bool CanAttack;
    public float BreakStealthInterval;
    public float BreakStealthPeriod;
}
