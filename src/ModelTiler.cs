/*
 * Draws a wall of tiles across the object's scale, each tile a mesh instance with one of several
 * textures picked at random, both in the editor and in play. Start builds one property block per
 * texture, the random grid, the base matrix and the tile counts. Update rebuilds the blocks and
 * grid when the texture list changes, and outside play it also follows the transform. All tiles
 * share one material and differ only by property block.
 */
using UnityEngine;
using System.Linq;

[ExecuteInEditMode]
public class ModelTiler : MonoBehaviour
{
	public Mesh Mesh;
	public Material Material;
	public Texture2D[] Textures;

	private MaterialPropertyBlock[] propBlocks;
	private int[,] randIdx;
	private Matrix4x4 baseMtx;
	private int countX, countY;

	public Vector3 UnitSize = Vector3.one;


	void Start()
	{
		createPropBlocks();
		createRandIdx();
		updateBaseMat();
		updateCounts();

		var spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null)
			spriteRenderer.enabled = false;
	}

	void createPropBlocks()
	{
		propBlocks = Textures.Select(t =>
		{
			var block = new MaterialPropertyBlock();
			block.SetTexture("_MainTex", t);
			return block;
		}).ToArray();
	}

	public void UpdatePropBlocks()
	{
		for (int i = 0; i < propBlocks.Length; i++)
			propBlocks[i].SetTexture("_MainTex", Textures[i]);
	}

	void createRandIdx()
	{
		// Grid size is scale divided by UnitSize per axis, rounded; updateCounts uses scale alone,
		// so Update grows the grid when those counts are larger.
		createRandIdx(Mathf.RoundToInt(transform.lossyScale.x / UnitSize.x), Mathf.RoundToInt(transform.lossyScale.y / UnitSize.y));
	}

	void createRandIdx(int width, int height)
	{
		randIdx = new int[width, height];
		for (int x = 0; x < width; x++)
		{
			for (int y = 0; y < height; y++)
			{
				randIdx[x, y] = Random.Range(0, propBlocks.Length);
			}
		}
	}

	void updateBaseMat()
	{
		baseMtx = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one);
		// Offsets by half a unit and scales by UnitSize, so a unit cube centred on the origin
		// fills a tile whose corner sits at the object's position.
		baseMtx *= Matrix4x4.TRS(UnitSize / 2, Quaternion.identity, UnitSize);
	}

	void updateCounts()
	{
		countX = Mathf.RoundToInt(transform.lossyScale.x);
		countY = Mathf.RoundToInt(transform.lossyScale.y);
		if (countX < 1)
			countX = 1;

		if (countY < 1)
			countY = 1;
	}

	void Update()
	{
		if (Material == null)
			return;

		if (Textures.Length == 0)
			return;

		if (Mesh == null)
		{
			// With no mesh set, borrows the built-in cube mesh and deletes the temporary object at
			// once.
			var tempObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
			Mesh = tempObj.GetComponent<MeshFilter>().sharedMesh;
			DestroyImmediate(tempObj);
		}

		if (propBlocks == null || propBlocks.Length != Textures.Length)
		{
			createPropBlocks();
			createRandIdx();
		}

		if (!Application.isPlaying)
		{
			updateBaseMat();
			updateCounts();
		}

		if (randIdx == null || randIdx.GetLength(0) < countX || randIdx.GetLength(1) < countY)
		{
			createRandIdx(countX, countY);
		}

		var vertDir = transform.up;
		var horzDir = transform.right;

		for (int x = 0; x < countX; x++)
		{
			for (int y = 0; y < countY; y++)
			{
				var tileMtx = baseMtx;
				var basePos = horzDir * x * UnitSize.x + vertDir * y * UnitSize.y;
                
				// Adds the tile offset to the translation column; for example, tile (2,1) with a
				// UnitSize of one moves two units along right and one along up.
				tileMtx.SetColumn(3, tileMtx.GetColumn(3) + (Vector4)basePos);

				var block = propBlocks[randIdx[x, y]];
				Graphics.DrawMesh(Mesh, tileMtx, Material, gameObject.layer, null, 0, block, true, true);
			}
		}
	}

	public void OnDrawGizmos()
	{
		if (!enabled)
			return;

		Gizmos.color = new Color(1f, 1f, 1f, 0f); // to hide mesh while editing
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawCube(UnitSize / 2, UnitSize);
	}
}
