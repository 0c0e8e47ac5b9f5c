/*
 * Checks map data round trips and the block ray. A land with one placed chair and one extra block
 * is exported to bytes, cleared and imported again, and every cell plus the object record must
 * come back unchanged. A second test builds and removes along a hand-aimed camera ray against a
 * single block.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
    [Fact]
    public void ExportedMapWithObjectsImportsBackToTheSameBlocksAndRecords()
    {
        EnterLand();
        PlaceObject("Furniture", 1, "tap 400 150");
        // (23,9,0) lies on the edge of the range `Cells` reads, so the export must keep edge cells
        // too.
        Map.instance.SetBlock(BlockSet.instance.GetBlock(4), new Vector3i(23, 9, 0));
        var before = Cells();
        MapObject chair = MapObjectController.inst.objectList.Single();

        byte[] bytes = MapSaver.Export(BlockSet.instance, Map.instance);
        Map.instance.Clear();
        MapLoader.Import(bytes);

        Assert.Equal(before, Cells());
        // Import is expected to keep object records in `MapLoader.objects` rather than in the live
        // object list, so the record is compared field by field with the chair as placed.
        MapObject record = MapLoader.objects.Single();
        Assert.Equal(new object[] { 1, chair.position, chair.rotation }, new object[] { record.type, record.position, record.rotation });
    }

    /// <summary>
    /// Lists every filled cell of a 24×16×24 region (9216 cells) as "x,y,z" followed by the block
    /// name, so two snapshots are equal only if positions and names all match.
    /// </summary>
    static string[] Cells()
    {
        return (from x in Enumerable.Range(0, 24) from y in Enumerable.Range(0, 16) from z in Enumerable.Range(0, 24)
                let b = Map.instance.GetBlock(x, y, z) where b != null select x + "," + y + "," + z + b.name).ToArray();
    }

    [Fact]
    public void RayFromTheCameraBuildsBeforeTheHitFaceAndRemovesTheHitBlock()
    {
        EnterLand();
        Map map = Map.instance;
        map.Clear();
        map.SetBlock(BlockSet.instance.GetBlock(3), new Vector3i(4, 2, 4));
        // The orbit target is cleared, and the camera pose set by hand next is where the ray comes
        // from.
        Camera.main.GetComponent<MouseOrbit>().target = null;
        // From (4.5, 2.5, 0.5) facing +z with no rotation, the screen-centre ray passes through x
        // 4 and y 2 and first meets the Stone block at (4,2,4) on its near face.
        Camera.main.transform.position = new Vector3(4.5f, 2.5f, 0.5f);
        Camera.main.transform.rotation = Quaternion.identity;
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);

        Builder.instance.SetSelectedBlock(BlockSet.instance.GetBlock(1));
        // Building goes one cell before the hit face, to z = 3; removing then hits the new Dirt
        // block first, so the Stone behind it stays.
        Builder.instance.CreateBlock();
        Assert.Equal("Dirt", map.GetBlock(4, 2, 3).name);
        Builder.instance.RemoveBlock();
        Assert.Null(map.GetBlock(4, 2, 3));
        Assert.Equal("Stone", map.GetBlock(4, 2, 4).name);
    }
}
