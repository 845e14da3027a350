using UnityEngine;

/// <summary>
/// Marks a respawn point. The player takes it as current on entering its trigger collider.
/// </summary>
public class Checkpoint : MonoBehaviour
{
}
