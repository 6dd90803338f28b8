using UnityEngine;

/// <summary>
/// The card's drag item: what it drags snaps to the level editor's grid.
/// </summary>
public class tk2dUIDragItemGrid : tk2dUIDragItem
{
    /// <summary>
    /// Rounds x and y to the nearest multiple of LevelEditor's GridSize; z is kept.
    /// </summary>
    public static Vector3 SnapCalculate(Vector3 pos)
    {
        Vector2 grid = LevelEditor.instance.GridSize;
        return new Vector3(Mathf.Round(pos.x / grid.x) * grid.x, Mathf.Round(pos.y / grid.y) * grid.y, pos.z);
    }

    protected override void UpdatePosition(Vector3 pos)
    {
        pos = SnapCalculate(pos);
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
    }
}
