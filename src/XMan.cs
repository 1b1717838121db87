using UnityEngine;

/// <summary>
/// A XMan is created one time for each Material. It stores XSprites in a shared Mesh.
/// </summary>
[RequireComponent (typeof(MeshFilter))]
[RequireComponent (typeof(MeshRenderer))]
[ExecuteInEditMode]
public class XMan : MonoBehaviour
{
	/*
	* INSPECTOR VARIABLES
	*/
	public SuperMan superman;  //holds the reference to the Singleton
	public bool isStatic;
	public bool isAnimated = false;
	public int matId; //the instanceId from the Material
	public int allocSize = 10;
		
	/*
	* PRIVATE MEMBERS
	*/
	private int depth; //the depth or z value
	private Mesh mesh; //the shared Mesh
	private XSprite[] sprites;
	private Vector3[] vertices;
	private Vector2[] uvs;
	private int[] triangles;
	private MeshFilter meshFilter;
	private int numOfSprites = 0; //the amount if Sprites in this XMan
	private bool changed = false; //flags if any Sprites needed a transformation
	//FOR QUICK AND DIRTY CHECKS
	private Transform spriteTransform;
	private Vector3 pos;
	private Matrix4x4 matrix;
	private bool isDeactivated = false; //flags if meshRenderer is turned off
	
	public int Depth
	{
		get{ return depth; }
		// The whole mesh moves on z only when depth changes; depth 3 with depthSteps 0.1 puts it
		// at z -0.3.
		set
		{ 
			if ( depth != value ) {
				depth = value;
				transform.position  = new Vector3( 0, 0, -depth * superman.depthSteps ); 
			}
		}	
	}
	
	void Awake()
	{
		meshFilter = GetComponent<MeshFilter>();
		
		// In play mode the filter hands back its own mesh instance; in edit mode the old shared
		// mesh is destroyed, so the null check below builds a fresh one.
		if ( Application.isPlaying )
			mesh = meshFilter.mesh;
		else 
		{
			if (meshFilter.sharedMesh != null)
				DestroyImmediate (meshFilter.sharedMesh);
			mesh = meshFilter.sharedMesh;
		}
		
		if ( mesh == null ) {
			mesh = new Mesh();
		}
		
		mesh.Clear();
		
		// Resize always grows by allocSize and keeps existing slots, so calling this again through
		// ReInit never loses registered sprites.
		Resize();
	}
	
	void OnDisable()
	{
		// A play-mode XMan emptied by RemoveSprite is only deactivated; it keeps its mesh and
		// registration so RegisterSprite can revive it.
		if ( ! isDeactivated ) {
			DestroyImmediate( GetComponent<MeshFilter>().sharedMesh );
			
			superman.RemoveXMan( matId, depth );
		}
	}
		
	void LateUpdate()
	{
		// Static sprites without animation are only written when they are registered, so the
		// per-frame pass is skipped.
		if ( numOfSprites == 0 || ( isStatic && ! isAnimated ) )
			return;
		
		foreach( XSprite sprite in sprites ) {
			
			//if the sprite is not null
			if ( sprite != null ) {
				spriteTransform = sprite.transform;
				
				//check if the Sprite needs a new submesh
				if ( sprite.NeedsSubmeshChange ) {
					//update Mesh for this position and identifier
					ChangeSubMesh( sprite );
					
					sprite.SetUnchanged();
				}
				else if ( ( isAnimated && sprite.NeedsAnimation ) // check if needs to be animated
					     || ( ! isStatic && sprite.NeedsTransformation ) ) //or if is not static and needs to be transformed
				{
					//calculate the depth in steps
					int localDepth = - (int) ( spriteTransform.position.z / ( superman.depthSteps * superman.staticSteps ) ) * superman.staticSteps;
					
					//check if he now needs a new submesh due to a new calculated step value
					if ( localDepth != depth ) { //calculated z position is different
						// A sprite whose snapped depth differs from this XMan's depth is handed
						// back to superman to be placed in another mesh.
						ChangeSubMesh( sprite );
						
						sprite.SetUnchanged();
					}
					else {
						if (vertices == null || uvs == null) {
							vertices = mesh.vertices;
							uvs = mesh.uv;
						}
						
						UpdateSprite( sprite );
						sprite.SetUnchanged();
						// All vertex and uv uploads are batched into one assignment after the
						// loop.
						changed = true;
					}
				}
			}
		}
					
		//update mesh seperately if any Sprites were updated
		if ( changed ) {
			mesh.vertices = vertices;
			mesh.uv = uvs;
			mesh.RecalculateBounds();
			changed = false;
		}
	}
		
	public void ReInit()
	{
		Awake();
	}
		
	public void RegisterSprite( XSprite sprite )
	{
		//only necessary to check if isDeactivated is true
		if ( isDeactivated ) {
			isDeactivated = false;
			renderer.enabled = true;
			this.enabled = true;
		}
		
		if ( mesh == null ) {
			mesh = new Mesh();
			meshFilter.sharedMesh = mesh;
			Resize();
		}
		
		int freeArea = -1;
		// The first sprite decides the layer of the whole shared mesh.
		if ( numOfSprites < 1) {
			 gameObject.layer = sprite.gameObject.layer;
		}
		
		//check if something needs to be done for null entries
		for( int i = 0; i < sprites.Length; i++ ) {
			if (sprites[i] == sprite) {
				freeArea = i;
				break;
			}
			else if ( sprites[i] == null ) {
					freeArea = i;
					break;
			}
		}
		
		// With no free slot, the sprite takes the first index of the grown region.
		if ( freeArea < 0 ) {
			freeArea = sprites.Length;
			Resize();
		}
		
		sprite.Id = freeArea;
		
		sprites[freeArea] = sprite;
		
		//create and refresh Mesh
		CreateSpritePlane( sprite );
		
		numOfSprites++;
	}
	
	public void RemoveSprite( XSprite sprite ) 
	{
		//do nothing if id is negative, since the sprite doesn't know about his position in the mesh
		//or if the sprites array doesn't contain this object
		if ( sprite.Id < 0 || sprites[sprite.Id] == null )
			return;

		// Each sprite owns four consecutive vertices at Id * 4.
		int verticePos = sprite.Id * 4;
		
		//just hide the sprite
		vertices[verticePos]   = Vector3.zero;
		// Collapsing all four vertices to one point hides the quad without touching triangles; the
		// slot is freed for reuse.
		vertices[verticePos+1] = Vector3.zero;
		vertices[verticePos+2] = Vector3.zero;
		vertices[verticePos+3] = Vector3.zero;
		
		//remove always from shared array
		sprites[sprite.Id] = null;

		if ( mesh != null	)
			mesh.vertices = vertices;
		
		numOfSprites--;
		
		//destroy this XMan
		if ( ! Application.isPlaying && numOfSprites < 1 ) {
			//this prevents the error msg about DestroyImmediate called from an OnValidate call
			if ( Application.isEditor && ! Application.isPlaying )
				DestroyImmediate( gameObject );
			else
				Destroy( gameObject );
				
			superman.RemoveXMan( matId, depth );
		}
		else if ( numOfSprites < 1 ) {
			renderer.enabled = false;
			isDeactivated = true;
			this.enabled = false;
		}
	}
	
	public void ReRegisterSprite( XSprite sprite )
	{
		// Expects sprite.Id to be a valid slot already; numOfSprites is left unchanged.
		sprites[sprite.Id] = sprite;
		
		//re-create and refresh Mesh
		CreateSpritePlane( sprite );
	}
		
	public void UpdateSprite( XSprite sprite ) 
	{
		if ( sprite.NeedsTransformation )
			TransformSprite( sprite );
		if ( sprite.NeedsAnimation )
			AnimateSprite( sprite );
	}
				
	private void AnimateSprite( XSprite sprite )
	{
		int verticePos = sprite.Id * 4;
		
		// The uv order top-left, top-right, bottom-right, bottom-left must match the pivot point
		// order and CreateSpritePlane. Only the arrays change; LateUpdate uploads them.
		uvs[verticePos]   = new Vector2( sprite.uvMin.x, sprite.uvMax.y );
		uvs[verticePos+1] = sprite.uvMax;
		uvs[verticePos+2] = new Vector2( sprite.uvMax.x, sprite.uvMin.y );
		uvs[verticePos+3] = sprite.uvMin;
	}
	
	private void ChangeSubMesh( XSprite sprite ) 
	{
		RemoveSprite( sprite );
		// Clearing Id first keeps the sprite from pointing at this XMan's freed slot before
		// superman places it.
		sprite.Id = -1;
		superman.RegisterSprite( sprite );
	}

	private void TransformSprite( XSprite sprite ) 
	{
		int verticePos = sprite.Id * 4;
		spriteTransform = sprite.transform;

		pos = spriteTransform.position;
		// z is dropped because depth comes from this XMan's own position.
		pos.z = 0;
		matrix = Matrix4x4.TRS( pos, spriteTransform.rotation, spriteTransform.lossyScale );
		
		//quick and dirty initialize of PivotPoints
		if ( ! PivotPoints.isInitialized )
			PivotPoints.Init();
		
		for( int i = 0; i < 4; i ++ ) {
			vertices[verticePos + i] = matrix.MultiplyPoint3x4( PivotPoints.points[(int)sprite.pivotPosition][i] );
		}
	}
	
	/// <summary>
	/// Creates a plane in the vertices, triangle and uv arrays from the arguments sprite.
	/// </summary>
	/// <param name='sprite'>
	/// The Sprite that holds the information about the Plane.
	/// </param>
	private void CreateSpritePlane( XSprite sprite )
	{
		int verticePos = 4 * sprite.Id;
		// Six indices per sprite form triangles (0,1,2) and (0,2,3); Id 2 uses vertices 8 to 11
		// and indices 12 to 17.
		int trianglePos = 6 * sprite.Id; 
		
		//set the triangles
		triangles[trianglePos] = verticePos;
		triangles[trianglePos+1] = verticePos+1;
		triangles[trianglePos+2] = verticePos+2;
		triangles[trianglePos+3] = verticePos;
		triangles[trianglePos+4] = verticePos+2;
		triangles[trianglePos+5] = verticePos+3;
		
		//save texture coordinates
		uvs[ verticePos ]    = new Vector2( sprite.uvMin.x, sprite.uvMax.y );
		uvs[ verticePos+1 ]  = sprite.uvMax;
		uvs[ verticePos+2 ]  = new Vector2( sprite.uvMax.x, sprite.uvMin.y );
		uvs[ verticePos+3 ]  = sprite.uvMin;
		
		spriteTransform = sprite.transform;
		pos = spriteTransform.position;
		pos.z = 0;
		matrix = Matrix4x4.TRS( pos, spriteTransform.rotation, sprite.transform.lossyScale );
		
		//quick and dirty initialize of PivotPoints
		if ( ! PivotPoints.isInitialized )
			PivotPoints.Init();
		
		//calculate the new vertice positions
		for( int i = 0; i < 4; i ++ ) {
			vertices[verticePos + i] = matrix.MultiplyPoint( PivotPoints.points[(int)sprite.pivotPosition][i] );
		}
		
		//set new mesh with new or updated plane
		mesh.vertices = vertices;
		mesh.uv = uvs;
		// Triangles are set after vertices, because Unity rejects indices past the current vertex
		// count.
		mesh.triangles = triangles;
		
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		
		//finally set the filter of the game object
		GetComponent<MeshFilter>().sharedMesh = mesh;
	}
	
	private void Resize()
	{
		//resize the sprites array
		if ( sprites == null ) {
			sprites = new XSprite[ 0 ];
		}
		// Example: 10 slots with allocSize 10 become 20 sprites, 80 vertices, 120 indices. Data is
		// copied to the same positions, so existing Ids stay valid.
		XSprite[] spriteArray = new XSprite[ sprites.Length + allocSize ];
		sprites.CopyTo( spriteArray, 0 );
		sprites = spriteArray;

		//create new vertices array the exact size of the sprites
		Vector3[] vertexArray = new Vector3[ sprites.Length * 4 ];
		if ( vertices != null ) 
			vertices.CopyTo( vertexArray, 0 );
		vertices = vertexArray;
		
		//create new uvs array the exact size of the vertices
		Vector2[] uvArray = new Vector2[ vertices.Length ];
		if ( uvs != null ) 
			uvs.CopyTo( uvArray, 0 );
		uvs = uvArray;
		
		//create new triangles array the exact size of the sprites
		int[] triangleArray = new int[ sprites.Length * 6 ];
		if ( triangles != null ) 
			triangles.CopyTo( triangleArray, 0 );
		triangles = triangleArray;
	}
	
	private void Init()
	{
		MeshFilter mf = GetComponent<MeshFilter>();
			
		if ( Application.isPlaying ) 
			mesh = mf.mesh;
		else 
		{
			mesh = mf.sharedMesh;
			if ( mesh == null ) {
				mesh = new Mesh();
				mesh.name = name;
			}
		}
			
		Resize();
	}
}
