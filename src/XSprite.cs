using UnityEngine;

[ExecuteInEditMode]
public class XSprite : MonoBehaviour 
{
	/*
	 * INSPECTOR VARIABLES
	 */
	public Material[] materials;
	public PivotPosition pivotPosition;
	public bool isStatic;
	public bool isAnimated = true;
	public bool lockAspectRatio;
	public int depth;
	
	/*
	 * PRIVATE MEMBERS
	 */
	private int id = -1;
	private int matId;
	
	private bool isRegistered = false;
	
	//used to check position, scale or rotation updates
	private Vector3 lastPosition;
	private Vector3 lastScale;
	private Quaternion lastRotation;
	
	//used to detect texture updates and which material to select
	private int lastSubMesh;
	private Vector2 lastUvMax;
	private Vector2 lastUvMin;
	
	//reference to the superman instance
	private SuperMan superman;
	
	/*
	 * PUBLIC MEMBERS
	 */
	public float subMesh;
	private int subMeshIndex;
	public Vector2 uvMin = Vector2.zero;
	public Vector2 uvMax = Vector2.one;
	
	//if something is different than the important variables above
	public bool NeedsTransformation
    {
		get{ //reads first if position is different then scale and rotation
			return lastPosition != transform.position || lastScale != transform.lossyScale || lastRotation != transform.rotation; 
		}						
	}
	
	//if the UVs changed
	public bool NeedsAnimation
	{
		get{ return uvMax != lastUvMax || uvMin != lastUvMin; }
	}
	
	//if the submesh changed
	public bool NeedsSubmeshChange 
	{
		get{ return lastSubMesh != subMesh; }
	}
	
	//returns the current set material
	public Material CurrentMaterial
	{
		get{ return materials[SubMesh]; }
	}
	
	public int Id 
	{
		get{ return id; }
		set{ id = value; } //the class is destroyed during playmode -> don't bother with storing last id value
	}
	
	public int MatId 
	{
		get{ return CurrentMaterial.GetInstanceID(); }
	}
	
	public int SubMesh
	{
		get{ return (int)subMesh; }
		set{ subMesh = value; }
	}
	
	public int LastSubMesh
	{
		get{ return lastSubMesh; }
		set{ lastSubMesh = value; }
	}
	
	public int SubMeshIndex
	{
		get{ return subMeshIndex; }
		set{ subMeshIndex = value; }
	}
	
	
	void Update()
	{	
		if ( lockAspectRatio ) {
			if ( lastScale != transform.lossyScale || NeedsAnimation || NeedsSubmeshChange)
				AdjustAspectRation();
		}
	}
	
	void LateUpdate() {
		if ( ! isRegistered )
			Init();
	}
	
	void OnDisable()
	{
		if ( superman != null && isRegistered )
			superman.RemoveSprite( this );
		isRegistered = false;
	}
	
	void Start()
	{
		Init();
	}
	
	public void SetUnchanged()
	{
		lastPosition = transform.position;
		lastRotation = transform.rotation;
		lastScale    = transform.lossyScale;
		
		lastUvMax  = uvMax;
		lastUvMin  = uvMin;
		
		lastSubMesh = (int) subMesh;
	}
	
	private void AdjustAspectRation()
	{		
		if ( materials == null || materials.Length == 0 )
			return;
		
		Vector3 scale = transform.lossyScale;
		
		float width  = CurrentMaterial.mainTexture.width * ( uvMax.x - uvMin.x );
		float height = CurrentMaterial.mainTexture.height * ( uvMax.y - uvMin.y );
		
		float ratio = width/height;
		
		if ( scale.x != 0 && scale.y != 0 ) {
			float curRatio = scale.x/scale.y;
			
			float ratioCorrection = ratio / curRatio;
			
			Vector3 localScale = transform.localScale;
			localScale.x *= ratioCorrection;
			transform.localScale = localScale;
		}
	}
	
	void HandleAnimationEvent (AnimationEvent e)
	{
		SendMessageUpwards( e.stringParameter, SendMessageOptions.DontRequireReceiver );
	}
	
	void OnAnimationFinished(AnimationEvent e)
	{
		SendMessageUpwards( "AnimationFinished", e.stringParameter, SendMessageOptions.DontRequireReceiver );
	}
	
	private void Init ()
	{
		lastPosition = transform.position;
		
		if ( lockAspectRatio )
			AdjustAspectRation();
		
		superman = SuperMan.Instance;
		
		if ( materials != null && materials.Length > 0 ) {
			//only register sprite if it has a material!
			superman.RegisterSprite( this );
			isRegistered = true;
			
			SetUnchanged();
		}
	}
}
