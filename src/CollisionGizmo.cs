/*
 * Draws a live preview of a collision area as a green mesh on this GameObject. Awake adds a
 * MeshRenderer and a MeshFilter, then creates a dynamic mesh with a material from the
 * Custom/EmitRange shader. SetCollision supplies the shape, and it must come before the first
 * Update, because Update reads collision without a null check. Every frame, Update rebuilds the
 * whole mesh from the current collision fields, so changes to radius, size or angle show at once.
 * OnDestroy frees the mesh and hides the renderer.
 */
using UnityEngine;

/// <summary>
/// 碰撞预览
/// </summary>
public class CollisionGizmo : MonoBehaviour
{
	private Collision collision = null;
	private Mesh gizmo_mesh = null;
	
	public void SetCollision(Collision collision)
	{
		this.collision = collision;
	}
	
	private void Awake()
	{
		this.gameObject.AddComponent<MeshRenderer>();
		MeshFilter filter = this.gameObject.AddComponent<MeshFilter>();
		// The mesh is built in code rather than loaded as an asset. MarkDynamic hints that it will
		// be rewritten often, since Update replaces its contents every frame.
		this.gizmo_mesh = filter.mesh = new Mesh();
		this.gizmo_mesh.MarkDynamic();
		this.renderer.material = new Material(Shader.Find("Custom/EmitRange"));
		this.renderer.material.SetColor("_TintColor", Color.green);
	}
	
	private void OnDestroy()
	{
		// This mesh was created with new Mesh in Awake and belongs to no asset, so it has to be
		// destroyed here or it stays in memory after the component is gone.
		if (this.gizmo_mesh)
		{
			MonoBehaviour.DestroyImmediate(this.gizmo_mesh);
		}
		if (this.renderer)
		{
			this.renderer.enabled = false;
		}
	}
	
	private void Update()
	{
		// There are 64 segments per outline. A sphere draws 64 vertices per circle, and a ring or
		// fan uses 64 quads built on 65 vertex pairs.
		int precision = 64;
		float begin_angle = 0;
		float angle = 360;
		Vector3[]	vertices = null;
		int[]		indices = null;
		Vector2[]	uvs = null;
		// A shape not handled below leaves the mesh unchanged from the previous frame.
		switch (this.collision.collide_shape)
		{
			case CollisionShape.Sphere:
				// Dividing by precision - 1 puts vertex 63 at a full turn, on top of vertex 0, so
				// each circle closes at vertex 63.
				float angle_step = Mathf.PI * 2 / (precision - 1);
				// Three circles of 64 vertices each make 192 vertices. Each vertex starts one line
				// segment of two indices, giving 3 × 64 × 2 = 384 = precision * 6.
				vertices = new Vector3[precision * 3];
				indices = new int[precision * 6];
				int idx = 0;
				for (int i = 0; i < precision; i++)
				{
					vertices[i] = new Vector3(Mathf.Sin (i * angle_step) * this.collision.radius,
						                          Mathf.Cos (i * angle_step) * this.collision.radius,
						                          0);
					indices[idx++] = i;
					// The modulo wraps the last vertex's segment back to the first vertex of the
					// same circle.
					indices[idx++] = (i + 1) % precision;
				}
				// The second circle lies flat in the XZ plane and uses vertices 64 to 127.
				int vertex_offset = precision;
				for (int i = 0; i < precision; i++)
				{
					vertices[i + vertex_offset] = new Vector3(Mathf.Sin(i * angle_step) * this.collision.radius,
						                                          0,
						                                          Mathf.Cos(i * angle_step) * this.collision.radius); 
					indices[idx++] = (i + vertex_offset);
					indices[idx++] = (vertex_offset + (i + 1) % precision);
				}
				// The third circle stands in the YZ plane and uses vertices 128 to 191.
				vertex_offset = precision * 2;
				for (int i = 0; i < precision; i++)
				{
					vertices[i + vertex_offset] = new Vector3(0,
						                                          Mathf.Sin(i * angle_step) * this.collision.radius,
						                                          Mathf.Cos(i * angle_step) * this.collision.radius);
					indices[idx++] = (i + vertex_offset);
					indices[idx++] = (vertex_offset + (i + 1) % precision);
				}
				// Clear drops the old index buffer before new vertices are assigned, so stale
				// indices never point past a shorter vertex array.
				this.gizmo_mesh.Clear();
				this.gizmo_mesh.vertices = vertices;
				// These all-zero UVs exist only so the UV count matches the vertex count.
				this.gizmo_mesh.uv = new Vector2[vertices.Length];
				this.gizmo_mesh.SetIndices(indices, MeshTopology.Lines, 0);
				break;
			case CollisionShape.Square:
				// The rectangle is centred on the origin, with width along X and length along Z,
				// at y = 0.
				vertices = new Vector3[4];
				uvs = new Vector2[4];
				indices = new int[6];

				vertices[0] = new Vector3(
					-this.collision.width * 0.5f,
					0, 
					-this.collision.length * 0.5f);
				vertices[1] = new Vector3(
					-this.collision.width * 0.5f,
					0, 
					this.collision.length * 0.5f);
				vertices[2] = new Vector3(
					this.collision.width * 0.5f,
					0, 
					-this.collision.length * 0.5f);
				vertices[3] = new Vector3(
					this.collision.width * 0.5f,
					0, 
					this.collision.length * 0.5f);
				
				uvs[0] = new Vector2(0, 0);
				uvs[1] = new Vector2(0, 1);
				uvs[2] = new Vector2(1, 0);
				uvs[3] = new Vector2(1, 1);
				// Vertex order is (-x,-z), (-x,+z), (+x,-z), (+x,+z). The triangles are (0,1,2)
				// and (2,1,3).
				indices[0] = 0;
				indices[1] = 1;
				indices[2] = 2;
				indices[3] = 2;
				indices[4] = 1;
				indices[5] = 3;
				this.gizmo_mesh.Clear();
				this.gizmo_mesh.vertices = vertices;
				this.gizmo_mesh.uv = uvs;
				this.gizmo_mesh.SetIndices(indices, MeshTopology.Triangles, 0);
				break;
			case CollisionShape.Circular:
			case CollisionShape.Fan:
				// Circular keeps the full 360 degrees starting at 0. Fan is centred on +Z, so a
				// fan_angle of 90 runs from -45 to +45 degrees.
				if (this.collision.collide_shape == CollisionShape.Fan)
				{
					angle = this.collision.fan_angle;	
					begin_angle = -this.collision.fan_angle * 0.5f;
				}
				// Example: 360 degrees over 64 segments is 5.625 degrees per step. The loop runs
				// precision + 1 times, so the last pair lands exactly at begin + angle and closes
				// the ring.
				float angle_stepping = angle * Mathf.Deg2Rad / precision;
				float begin_angle_rad = begin_angle * Mathf.Deg2Rad;
				vertices = new Vector3[(precision + 1) * 2];
				indices = new int[precision * 6];
				uvs = new Vector2[(precision + 1) * 2];
				int vertex_idx = 0;
				int uv_idx = 0;
				for (int i = 0; i < precision + 1; i++)
				{
					float temp_sin = Mathf.Sin(i * angle_stepping + begin_angle_rad);
					float temp_cos = Mathf.Cos(i * angle_stepping + begin_angle_rad);
					// Even vertices (2i) sit on the inner radius and odd vertices (2i+1) on the
					// outer radius. Both share the same angle.
					vertices[vertex_idx ++] = new Vector3(temp_sin * collision.start_radius, 0, temp_cos * collision.start_radius);
					if (i % 2 == 0)
					{
						uvs[uv_idx ++] = new Vector2((float)i / (float)precision, 0);
					}
					else
					{
						float begin_tex_row = ((float)i - 1.0f) / (float)precision;
						float end_tex_row = (float)i / (float)precision;
						// For odd i, the inner u is pulled back toward the previous column by the
						// factor 1 - start/end. Example: precision 64, i = 1, start 1, end 2 gives
						// 0 + (1/64) × 0.5 = 1/128. An end_radius of zero divides by zero here.
						end_tex_row = begin_tex_row + (end_tex_row - begin_tex_row) * (1.0f - collision.start_radius / collision.end_radius);
						uvs[uv_idx ++] = new Vector2(end_tex_row, 0);
					}
					
					vertices[vertex_idx ++] = new Vector3(temp_sin * collision.end_radius, 0, temp_cos * collision.end_radius);
					uvs[uv_idx ++] = new Vector2((float)i / (float)precision, 1.0f);
				}
				// vertex_idx is reused here as the write cursor into indices.
				vertex_idx = 0;
				for (int i = 0; i < precision; i++)
				{	
					// Each segment forms two triangles: (inner i, outer i, inner i+1) and (inner
					// i+1, outer i, outer i+1). 64 segments × 6 = 384 indices.
					indices[vertex_idx++] = i * 2;
					indices[vertex_idx++] = i * 2 + 1;
					indices[vertex_idx++] = (i + 1) * 2;
					indices[vertex_idx++] = (i + 1) * 2;
					indices[vertex_idx++] = i * 2 + 1;
					indices[vertex_idx++] = (i + 1) * 2 + 1;
				}
				this.gizmo_mesh.Clear();
				this.gizmo_mesh.vertices = vertices;
				this.gizmo_mesh.uv = uvs;
				this.gizmo_mesh.SetIndices(indices, MeshTopology.Triangles, 0);
				break;
		}
	}
}
