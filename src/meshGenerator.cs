/*
 * Rebuilds a Perlin-noise terrain patch every frame and keeps it in front of the player. Heights
 * come from this object's world x and z divided by coeff, plus each grid step times resolution, so
 * the pattern scrolls as the patch follows the player. After the rebuild, Update moves the patch
 * to the player's x and z at height yValue, backs it off by offset along its forward axis and
 * copies orientation's rotation; the next frame samples at the new spot.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
public class meshGenerator : MonoBehaviour
{
    [Header("mesh parameters")]
    [SerializeField] private int width;

    [Header("noise map")]
    [Range(0, 1)]
    [SerializeField] private float resolution;
    [SerializeField] private float scale;

    [Header("moving noise map")]
    [SerializeField] private Vector2 moveRate;

    [Header("positional data")]
    [SerializeField] private Transform player;
    [SerializeField] private Transform orientation;
    [SerializeField] private float yValue;
    [SerializeField] private float coeff;
    [SerializeField] private float offset;

    ////////////////////////////////////////////////////////////

    private Mesh mesh;

    private Renderer renderer;

    private float elapsedTime;
    private void Update()
    {
        // One Mesh is created and then rebuilt in place every frame.
        if (mesh == null) mesh = new Mesh();
        GetComponent<MeshFilter>().mesh = mesh;
        
        elapsedTime += Time.deltaTime;
        initiateShape();
        mesh.RecalculateNormals();

        transform.position = new Vector3(player.position.x, yValue, player.position.z) - (transform.forward * offset);
        transform.rotation = orientation.transform.rotation;
    }

    private void initiateShape()
    {
        // Sized width * width * 6; the loops fill the first (width + 1) * (width + 1) entries, in
        // rows of width + 1.
        Vector3[] vertices = new Vector3[width * width * 6];
        int index = 0;
        for (int y = 0; y <= width; y++)
        {
            // x spans width + 1 columns; an odd width puts the extra column on the +x side.
            for (int x = -width / 2; x <= width - width / 2; x++)
            {
                // With position.x 10, coeff 2, resolution 0.1 and x 3, the sample x is 5 + 0.3 =
                // 5.3.
                Vector2 coordinates = new Vector2((transform.position.x / coeff) + x * resolution, (transform.position.z / coeff) + y * resolution);
                vertices[index] = new Vector3(x, Mathf.PerlinNoise(coordinates.x, coordinates.y) * scale, y);
                index++;
            }
        }
        mesh.vertices = vertices;

        int[] triangles = new int[width * width * 6];
        int triangleIndex = 0;
        int vertexIndex = 0;
        for (int y = 0; y < width; y++)
        {
            for (int x = 0; x < width; x++)
            {
                triangles[triangleIndex] = vertexIndex;
                triangles[triangleIndex + 3] = triangles[triangleIndex + 2] = vertexIndex + 1;
                // Each cell gives triangles (v, v+w+1, v+1) and (v+1, v+w+1, v+w+2) over rows of w
                // + 1 vertices; for width 2 the first cell gives 0,3,1 and 1,3,4.
                triangles[triangleIndex + 4] = triangles[triangleIndex + 1] = vertexIndex + width + 1;
                triangles[triangleIndex + 5] = vertexIndex + width + 2;
                triangleIndex += 6;
                vertexIndex++;
            }
            // Skips the last vertex of the row, which starts no cell.
            vertexIndex++;
        }
        mesh.triangles = triangles;

        Vector2[] uvs = new Vector2[width * width * 6];
        index = 0;
        for (int y = 0; y <= width; y++)
        {
            for (int x = 0; x <= width; x++)
            {
                uvs[index] = new Vector2((float)x / width, (float)y / width);
                index++;
            }
        }
        mesh.uv = uvs;
    }
}
