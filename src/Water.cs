using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A body of water whose surface points (children with a WaterDetector) report bodies falling in.
/// The game's own surface waves are not among the scripts; this keeps each splash it is asked for,
/// where it is, how strong and the detector's flag (false for bodies tagged BRO), oldest first.
/// </summary>
public class Water : MonoBehaviour
{
    public List<Vector2> splashes = new List<Vector2>();
    public List<bool> splashFlags = new List<bool>();

    /// <summary>A splash at xpos; velocity is its strength, negative for a fall.</summary>
    public void Splash(float xpos, float velocity, bool flag)
    {
        splashes.Add(new Vector2(xpos, velocity));
        splashFlags.Add(flag);
    }
}
