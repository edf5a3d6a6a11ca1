// Small replacement of the shatter toolkit (ShatterTool, WorldUvMapper, Point): a shatter cuts the
// object with two random planes through the point into four copies; no meshes are cut.
using UnityEngine;

public class ShatterTool : MonoBehaviour
{
    /// <summary>Four copies, each moved a little off the point on its side of the planes; the object itself is deactivated.</summary>
    public void Shatter(Vector3 point)
    {
        Vector3 a = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
        Vector3 b = Vector3.Cross(a, Vector3.up).normalized;
        for (int i = 0; i < 4; i++)
        {
            var piece = Instantiate(gameObject, transform.parent);
            piece.transform.position = point + (a * (i % 2 == 0 ? 1 : -1) + b * (i < 2 ? 1 : -1)) * 0.05f;
        }
        gameObject.SetActive(false);
    }
}

/// <summary>Maps texture coordinates of the pieces for a renderer; nothing is drawn here.</summary>
public class WorldUvMapper : MonoBehaviour
{
}

public class Point
{
    public Vector3 position;
}
