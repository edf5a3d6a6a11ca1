/*
 * Checks Tools.IsPointInsideTriangle on the unit right triangle (0,0), (1,0), (0,1) and on
 * collinear points, and checks how Edge is built. Points on an edge or a vertex count as inside.
 * (0.8, 0.8) is outside because 0.8 + 0.8 > 1.
 */
using UnityEngine;
using Xunit;

public class TriangleTests
{
    [Theory]
    [InlineData(0.2f, 0.2f, true)]
    [InlineData(0.5f, 0f, true)]
    [InlineData(0.5f, 0.5f, true)]
    [InlineData(0f, 0f, true)]
    [InlineData(0.8f, 0.8f, false)]
    [InlineData(-0.1f, 0.5f, false)]
    public void PointIsInsideOnlyWithinOrOnTheEdges(float x, float y, bool inside)
    {
        Vector3 p = new Vector3(x, y), a = Vector3.zero, b = Vector3.right, c = Vector3.up;
        Assert.Equal(inside, Tools.IsPointInsideTriangle(ref p, ref a, ref b, ref c));
    }

    [Fact]
    public void DegenerateTrianglesContainNothing()
    {
        // Collinear corners, or three identical ones, enclose no area, so even a point lying on
        // them is outside.
        Vector3 p = new Vector3(1, 1), a = Vector3.zero, b = new Vector3(2, 2), c = new Vector3(3, 3);
        Assert.False(Tools.IsPointInsideTriangle(ref p, ref a, ref b, ref c));
        Assert.False(Tools.IsPointInsideTriangle(ref a, ref a, ref a, ref b));
    }

    [Fact]
    public void EdgeKeepsItsPointsAndTheLineBetweenThem()
    {
        Point a = new Point { position = new Vector3(1, 2, 3) }, b = new Point { position = new Vector3(4, 6, 3) };
        var edge = new Edge(a, b);
        Assert.Same(a, edge.point0);
        Assert.Same(b, edge.point1);
        // From (1,2,3) to (4,6,3) the line is (3,4,0), whose length is 5.
        Assert.Equal(5, edge.line.magnitude, 4);
    }
}
