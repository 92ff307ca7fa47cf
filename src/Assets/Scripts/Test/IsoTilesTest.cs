/*
 * Builds a static stack of isometric tile layers for testing. Each block is placed at ((col - row)
 * * tileGapX, row * tileRowGapY + col * tileGapY - layer * layerGapY) and given a sorting order
 * that falls with row, column and layer.
 */
using UnityEngine;

public class IsoTilesTest : MonoBehaviour {

    public GameObject tilesParent;
    public GameObject isoTilePrefab;
    public int numLayers;
    public int numRows;
    public int numColumns;
    public float tileRowGapY;
    public float tileGapX;
    public float tileGapY;
    public float layerGapY;
    public int highestSortingOrder;
    public string tileSpriteName;

    private void Start() {
        for (int layerIndex = 0; layerIndex < numLayers; layerIndex++) {
            GameObject layerParent = new GameObject("Layer" + layerIndex);
            layerParent.transform.SetParent(tilesParent.transform, false);
            for (int rowIndex = 0; rowIndex < numRows; rowIndex++) {
                for (int colIndex = 0; colIndex < numColumns; colIndex++) {
                    tk2dSprite block = Helpers.CreateInstance<tk2dSprite>(isoTilePrefab, layerParent.transform, true);
                    // Unlike the full test, every cell is filled and the sprite is set from
                    // tileSpriteName.
                    block.SetSprite(tileSpriteName);
                    block.transform.name = string.Format("tile_{0}_{1}", rowIndex, colIndex);
                    block.transform.SetLocalPositionXY((colIndex * tileGapX) - (rowIndex * tileGapX), (rowIndex * tileRowGapY) + (colIndex * tileGapY) - (layerIndex * layerGapY));
                    // A full grid step down costs one order per row and per column, and each layer
                    // costs rows * columns, so deeper layers draw behind.
                    block.SortingOrder = highestSortingOrder - rowIndex - colIndex - layerIndex * numRows * numColumns;
                }
            }
        }
    }

    private void Update() {
    }
}
