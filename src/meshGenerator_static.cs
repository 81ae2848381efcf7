/*
 * Builds an animated noise terrain spanning two child markers. Awake reads child 0 as one corner
 * and child 1 as the opposite one. It moves this object onto the first, puts both children back at
 * their world positions, and then sets the grid size from their x and z distances. Update then
 * rebuilds the mesh every frame with noise offset by elapsedTime * moveRate, so the surface drifts
 * over time.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class meshGenerator_static : MonoBehaviour
{
    [Header("noise map")]
    [Range(0, 1)]
    [SerializeField] private float resolution;
    [SerializeField] private float scale;

    [Header("moving noise map")]
    [SerializeField] private Vector2 moveRate;

    private int coeff = 1;

    private Mesh mesh;

    private Renderer renderer;

    private float elapsedTime;

    public Vector2Int width;
    private void Awake()
    {
        Transform ref_BL = transform.GetChild(0);
        Component ref_TR = transform.GetChild(1);

        Vector3 BL = ref_BL.transform.position;
        Vector3 TR = ref_TR.transform.position;

        transform.position = BL;
        // Moving the parent carried the children with it; reassigning their saved world positions
        // undoes that.
        ref_BL.transform.position = BL;
        ref_TR.transform.position = TR;

        // One cell per whole unit of distance, plus one: corners 9.5 apart in x and 4 apart in z
        // give (10, 5).
        width = new Vector2Int(1 + (int)Mathf.Abs(TR.x - BL.x), 1 + (int)Mathf.Abs(TR.z - BL.z));

        mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;
        if (width == Vector2.zero)
        {
            Debug.Log("error: width == 0");
        }
    }
    private void Update()
    {
        if(width.x <= 0 || width .y <= 0)
        {
            return;
        }
        elapsedTime += Time.deltaTime;
        initiateShape();
        mesh.RecalculateNormals();
    }

    private void initiateShape()
    {
        Vector3[] vertices = new Vector3[width.x * width.y * 6];
        int index = 0;
        for (float y = 0; y <= width.y; y++)
        {
            for (float x = 0; x <= width.x; x++)
            {
                float height = Mathf.PerlinNoise(x * resolution + elapsedTime * moveRate.x, y * resolution + elapsedTime * moveRate.y) * scale;
                // Multiplies by a second layer at a third of the frequency; with both samples at
                // 0.5 and scale 4, the height is 2 * 1 = 2.
                height *= Mathf.PerlinNoise(x * resolution / 3 + elapsedTime * moveRate.x, y * resolution / 3 + elapsedTime * moveRate.y) * scale / 2;
                vertices[index] = new Vector3(x, height, y);
                index++;
            }
        }
        mesh.vertices = vertices;

        int[] triangles = new int[width.x * width.y * 6];
        int triangleIndex = 0;
        int vertexIndex = 0;
        for (int y = 0; y < width.y; y++)
        {
            for (int x = 0; x < width.x; x++)
            {
                triangles[triangleIndex] = vertexIndex;
                triangles[triangleIndex + 3] = triangles[triangleIndex + 2] = vertexIndex + 1;
                triangles[triangleIndex + 4] = triangles[triangleIndex + 1] = vertexIndex + width.x + 1;
                triangles[triangleIndex + 5] = vertexIndex + width.x + 2;
                triangleIndex += 6;
                vertexIndex++;
            }
            vertexIndex++;
        }

        mesh.triangles = triangles;

        Vector2[] uvs = new Vector2[width.x * width.y * 6];
        index = 0;
        for (int y = 0; y <= width.y; y++)
        {
            for (int x = 0; x <= width.x; x++)
            {
                // Divides by each axis on its own, so UVs span 0 to 1 both ways on a non-square
                // grid.
                uvs[index] = new Vector2((float)x / width.x, (float)y / width.y);
                index++;
            }
        }
        mesh.uv = uvs;
    }
}
