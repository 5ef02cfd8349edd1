/*
 * A static set of game helpers that keeps two pieces of shared static state. One is a cycling list
 * of seeds handed out by GetNextSeed. The other is the name of the scene that was active when
 * LoadNewScene last ran, which the scene-history queries compare against. The rest is stateless:
 * list shuffling, per-axis vector tests that the triangle size checks build on together with the
 * min/max helpers, mesh area, transform searches, component copying by reflection, PlayerPrefs
 * reads that store a default on first use, and string conversion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;  
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq.Expressions;


using System.Reflection;

public static class Util 
{
	static int[] m_RandomSeeds = new int[]{ 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 120, 130, 140, 150, 160, 170, 180, 190, 200};
	static int m_CurrentSeedIndex = 0;
	
	/// <summary>
	/// Hands out the twenty seeds in order and wraps back to the first after the last, so the 21st
	/// call returns 10 again. The index is shared by every caller.
	/// </summary>
	public static int GetNextSeed()
	{
		int seedToCopy = m_RandomSeeds[m_CurrentSeedIndex];
		m_CurrentSeedIndex++;
		if ( m_CurrentSeedIndex >= m_RandomSeeds.Length )
		{
			m_CurrentSeedIndex = 0;
		}
		
		
		return seedToCopy;
	}
	
	    
    /// <summary>
    /// Fisher–Yates shuffle in place. Random(int,int) calls Random.Range, whose upper bound is
    /// exclusive, so count + 1 lets an element stay where it is. Lists of zero or one item are left
    /// unchanged.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list) {
        var count = list.Count;
        while (count > 1) {
            count--;
            var rndIndex = Random(0, count + 1); 
            var value = list[rndIndex];
            list[rndIndex] = list[count];
            list[count] = value;
        }
    }
	
	
	
	public static void PrintAllValues<T>(this IList<T> list) {
        for ( int index = 0; index < list.Count; index++ )
		{
			Debug.Log("Item: "+index + " is: "+list[index]);
		}
    }
	


	/// <summary>
	/// "NoLevel" means LoadNewScene has not run yet. After that, this holds the scene that was
	/// active when the last load was requested, not the scene being loaded.
	/// </summary>
	static string m_LastLevelLoaded = "NoLevel";

	public static bool IsThisTheFirstSceneWeLoaded()
	{
		if ( m_LastLevelLoaded == "NoLevel" )
		{
			return true;
		}
		
		return false;
	}	
	
	
	/// <summary>
	/// Returns false before any load. Afterwards it returns true only when the active scene differs
	/// from the recorded one, so reloading the same scene gives false.
	/// </summary>
	public static bool WasThereADifferentSceneLoadedBeforeThis()
	{
		if ( m_LastLevelLoaded == "NoLevel" )
		{
			return false;
		}
		
		if ( SceneManager.GetActiveScene().name != m_LastLevelLoaded )
		{
			return true;
		}
		
		return false;
	}	

	
	
	public static string GetCurrentSceneNameKey()
	{
		
		var currentScene = SceneManager.GetActiveScene().name;

		return currentScene;
	}


	
	
	/// <summary>
	/// Matches the active scene name against the level config. The first match wins, and null means
	/// there is no entry.
	/// </summary>
	public static string GetCurrentSceneId()
	{
		var currentSceneName = SceneManager.GetActiveScene().name;

		
		foreach ( var level in Global.LevelConfig.levels ) {				
			if ( level.name == currentSceneName ) {
				return level.id;
			}
		}
		
		return null;
	}
	
	
	
	public static LevelConfigItem GetCurrentLevelConfigItem()
	{
		// The start scene returns null before any config lookup.
		if ( UIRoot.IsInStartScene )
		{
			return null;
		}
		
		var currentSceneName = SceneManager.GetActiveScene().name;

		
		foreach ( var level in Global.LevelConfig.levels ) {				
			if ( level.name == currentSceneName ) {
				return level;
			}
		}
				
		return null;
	}
	
	

	/// <summary>
	/// Records the outgoing scene first so the history queries can see it. The async path returns
	/// its operation with low background priority; the sync path sets high priority and returns
	/// null.
	/// </summary>
	public static AsyncOperation LoadNewScene(string sceneName, bool additive = false, bool asyncLoad = false){
		m_LastLevelLoaded = SceneManager.GetActiveScene().name;

		var loadMode = additive ? LoadSceneMode.Additive : LoadSceneMode.Single;

		Application.backgroundLoadingPriority = asyncLoad ? ThreadPriority.Low : ThreadPriority.High;

		if ( asyncLoad )
		{
			return SceneManager.LoadSceneAsync(sceneName, loadMode);
		}
		else
		{
			SceneManager.LoadScene(sceneName, loadMode);	
		}
		
		
		return null;
	}
	
	
	
	
	public static AsyncOperation UnloadSceneAsync(string sceneName)
	{
		return SceneManager.UnloadSceneAsync(sceneName);	
	}


	public static void WarnIfObjectNull(Expression<Func<object>> expression)
	{
	}
	
	
	/// <summary>
	/// GetComponentsInChildren includes the object itself, so its own renderer is toggled too.
	/// Inactive children are skipped by default.
	/// </summary>
	public static void SetVisible ( GameObject gameObject, bool visible ) {
		var rderers = gameObject.GetComponentsInChildren<Renderer>();
		if ( rderers != null ) {
			foreach ( var meshRenderer in rderers ) {
				meshRenderer.enabled = visible;
			}
		}
	}
	
	
	/// <summary>
	/// Rotates the offset from the pivot by the Euler angles and adds the pivot back. For example,
	/// point (1,0,0), pivot at the origin and angles (0,90,0) give about (0,0,-1).
	/// </summary>
	public static Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles) {
		
		Vector3 dir = point - pivot; 
		dir = Quaternion.Euler(angles) * dir;//get point direction relative to pivot
		point = dir + pivot;//calculate rotated point
		return point;//return it
    }
	
	
	/// <summary>
	/// Returns true as soon as either axis differs by more than differenceFactor; a gap exactly
	/// equal to it does not count. For example, (0,0) and (0.5,3) with factor 1 is true through y.
	/// </summary>
	public static bool AreTheseTwoVectorsDifferentEnough2D(Vector2 firstVector, Vector2 secondVector, float differenceFactor)
	{
		if ( firstVector.x > secondVector.x )
		{
			if ( (firstVector.x - secondVector.x) > differenceFactor )
			{
				return true;
			}
		}
		else
		{
			if ( (secondVector.x - firstVector.x) > differenceFactor )
			{
				return true;
			}		
		}
		
		if ( firstVector.y > secondVector.y )
		{
			if ( (firstVector.y - secondVector.y) > differenceFactor )
			{
				return true;
			}
		}
		else
		{
			if ( (secondVector.y - firstVector.y) > differenceFactor )
			{
				return true;
			}		
		}
		
		return false;
	}	
	
	
	
	public static bool AreTheseTwoVectorsDifferentEnough3D(Vector3 firstVector, Vector3 secondVector, float difference)
	{
		var diff = Mathf.Abs(firstVector.x - secondVector.x);
		if ( diff > difference )
		{
			return true;
		}
		
		diff = Mathf.Abs(firstVector.y - secondVector.y);
		if ( diff > difference )
		{
			return true;
		}
		
		
		diff = Mathf.Abs(firstVector.z - secondVector.z);
		if ( diff > difference )
		{
			return true;
		}		
		
		return false;
	}
	
	
	/// <summary>
	/// Subtracts 3 only once, so the result wraps correctly while the sum is at most 5; for
	/// example, 2 + 2 gives 1.
	/// </summary>
	public static int IncrementTriIndexWithLoop( int initialTriIndex, int amountToIncrementBy )
	{
		var newTriIndex = initialTriIndex + amountToIncrementBy;
		if ( newTriIndex > 2 ) //will loop from 2 to 0 if ever above
		{
			newTriIndex -= 3;
		}
		
		return newTriIndex;
	}
	
	
	
	
	/// <summary>
	/// Unclamped linear interpolation: 0 gives facePoint1, 1 gives facePoint2, and values outside
	/// 0..1 extrapolate beyond the points.
	/// </summary>
	public static Vector3 GetPointAlongFace( Vector3 facePoint1, Vector3 facePoint2, float fractionAlongLine )
	{
		var newVector = (facePoint2 - facePoint1) * fractionAlongLine;
		return facePoint1 + newVector;
	}
	
	
	
	/// <summary>
	/// All three vertex pairs must pass the per-axis test. A pair that is within minSize on both x
	/// and y fails the whole triangle.
	/// </summary>
	public static bool AreTheEdgesOfThisTriangleBigEnough( Vector2 firstVector, Vector2 secondVector, Vector2 thirdVector, float minSize ) 
	{
		//only checking 2d
		if ( !AreTheseTwoVectorsDifferentEnough2D( firstVector, secondVector, minSize ) )
		{
			return false;
		}
		
		if ( !AreTheseTwoVectorsDifferentEnough2D( secondVector, thirdVector, minSize ) )
		{
			return false;
		}
		
		if ( !AreTheseTwoVectorsDifferentEnough2D( firstVector, thirdVector, minSize ) )
		{
			return false;
		}
		
		return true;
	}
	
	
	public static bool IsTheAreaOfThisTriangleBigEnough2D( Vector2 firstVector, Vector2 secondVector, Vector2 thirdVector, float minSize )
	{
		// Half the absolute 2D cross product of two edges. For example, (0,0), (2,0), (0,2) gives
		// 0.5 * |2*2 - 0*0| = 2, and an area exactly equal to minSize passes.
		float area = 0.5f * Mathf.Abs( (secondVector.x - firstVector.x) * (thirdVector.y - firstVector.y) - (thirdVector.x - firstVector.x) * (secondVector.y - firstVector.y)) ;
		
		if ( area < minSize )
		{
			return false;
		}
		
		return true;
	}
	
	
	/// <summary>
	/// Returns true when the z gap of any vertex pair exceeds maxDist.
	/// </summary>
	public static bool IsTheZDistBetweenAnyPointsOnThisTriTooLong( Vector3 firstVector, Vector3 secondVector, Vector3 thirdVector, float maxDist )
	{
		if ( Mathf.Abs(firstVector.z - secondVector.z) > maxDist )
		{
			return true;
		}
		
		if ( Mathf.Abs(firstVector.z - thirdVector.z) > maxDist )
		{
			return true;
		}
		
		if ( Mathf.Abs(secondVector.z - thirdVector.z) > maxDist )
		{
			return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Draws a square with position at its top-left corner, extending right and down (toward
	/// negative y) by size.
	/// </summary>
	public static void DebugDrawColoredRectangle( Vector3 position, float size, Color color )
	{
		Debug.DrawLine( position, new Vector3( position.x + size, position.y, position.z ), color );
		Debug.DrawLine( position, new Vector3( position.x, position.y - size, position.z ), color );
		Debug.DrawLine( new Vector3( position.x, position.y - size, position.z ), new Vector3( position.x + size, position.y - size, position.z ), color );
		Debug.DrawLine( new Vector3( position.x + size, position.y - size, position.z ), new Vector3( position.x + size, position.y, position.z ), color );
	}
	
	
	

	
	/// <summary>
	/// Reuses a component of the runtime type already on destination, or adds one. It then copies
	/// public instance fields and writable public properties, except name, by reflection.
	/// </summary>
	public static T CopyComponent<T>(T original, GameObject destination) where T : Component
	{
		Type type = original.GetType();
		
		var dst = destination.GetComponent(type) as T;
		if (!dst) dst = destination.AddComponent(type) as T;
		
		var fields = type.GetFields();
		foreach (var field in fields)
		{
			if (field.IsStatic) continue;
			field.SetValue(dst, field.GetValue(original));
		}
		
		var props = type.GetProperties();
		foreach (var prop in props)
		{
			if (!prop.CanWrite || !prop.CanWrite || prop.Name == "name") continue;
			prop.SetValue(dst, prop.GetValue(original, null), null);
		}
		
		return dst as T;
	}
	
	
	
	
	/// <summary>
	/// Assigns sharedMaterial, so both renderers reference the same material asset.
	/// </summary>
	public static void CopyMeshRendererValues( MeshRenderer source, MeshRenderer target )
	{
		target.shadowCastingMode = source.shadowCastingMode;
		target.receiveShadows = source.receiveShadows;
		target.sharedMaterial = source.sharedMaterial;
		target.lightProbeUsage = source.lightProbeUsage;
		target.reflectionProbeUsage = source.reflectionProbeUsage;
		target.probeAnchor = source.probeAnchor;
	}
	
	
	
	
	public static void GetInterfaces<T>(out List<T> resultList, GameObject objectToSearch) where T : class
	{
		var mBs = objectToSearch.GetComponents<MonoBehaviour>();
		resultList = new List<T>();
		
		foreach ( var mb in mBs ) {
			if (mb is T ) {
				// The cast goes through object because a MonoBehaviour cannot be converted
				// directly to the generic T. Only MonoBehaviours are examined, not other component
				// types.
				resultList.Add( (T)(object) mb );
			}
		}
	}
	
	
	
	public static float Random( float minVal, float maxVal )
	{
		return UnityEngine.Random.Range(minVal, maxVal);
	}
	
	
	public static int Random( int minVal, int maxVal )
	{
		// The integer Range excludes maxVal, unlike the float overload, which can return it.
		return UnityEngine.Random.Range(minVal, maxVal);
	}
	
	
	public static float PerlinNoise( float valX, float valY )
	{
		return Mathf.PerlinNoise(valX, valY);
	}
	
	
	public static Vector3 FindCentreOfTriangle( Vector3 point1, Vector3 point2, Vector3 point3 )
	{
		var x = (point1.x + point2.x + point3.x)/3;
		var y = (point1.y + point2.y + point3.y)/3;
		var z = (point1.z + point2.z + point3.z)/3;
		
		return new Vector3( x, y, z );
	}	


	public static Vector3 CalculateTriangleNormal(Vector3 vert1, Vector3 vert2, Vector3 vert3)
	{
		Vector3 side1 = vert2 - vert1;
		Vector3 side2 = vert3 - vert1;
		// Swapping two vertices flips the normal's direction. A degenerate triangle gives a zero
		// vector.
		return Vector3.Cross(side1, side2).normalized;
	}
	
	public static float ReturnLargestFloat(float number1, float number2, float number3)
	{
		var result = number1;
		
		if ( number2 > result ){
			result = number2;
		}
		
		if ( number3 > result ){
			result = number3;
		}
		
		return result;
	}
	
	
	public static float ReturnSmallestFloat(float number1, float number2, float number3)
	{
		var result = number1;
		
		if ( number2 < result ){
			result = number2;
		}
		
		if ( number3 < result ){
			result = number3;
		}
		
		return result;
	}

	/// <summary>
	/// Returns true, meaning too small, if the box extent on x, on y, or on z when useZ is set, is
	/// below sizeLimit. For example, x spanning 0..0.5 with a limit of 1 returns true before y is
	/// looked at.
	/// </summary>
	public static bool IsTriangleBoundingBoxBelowSizeLimit(Vector3 vert1, Vector3 vert2, Vector3 vert3, float sizeLimit, bool useZ)
	{
		var smallestX = ReturnSmallestFloat(vert1.x, vert2.x, vert3.x);
		var largestX = ReturnLargestFloat(vert1.x, vert2.x, vert3.x);
		
		var diff = largestX - smallestX;
		if ( diff < sizeLimit )
		{
			//too small
			return true;
		}
		
		
		var smallestY = ReturnSmallestFloat(vert1.y, vert2.y, vert3.y);
		var largestY = ReturnLargestFloat(vert1.y, vert2.y, vert3.y);
		
		diff = largestY - smallestY;
		if ( diff < sizeLimit )
		{
			//too small
			return true;
		}
		

		if ( useZ ) {		
			var smallestZ = ReturnSmallestFloat(vert1.z, vert2.z, vert3.z);
			var largestZ = ReturnLargestFloat(vert1.z, vert2.z, vert3.z);
			
			diff = largestZ - smallestZ;
			if ( diff < sizeLimit )
			{
				//too small
				return true;
			}
		}
		
		//all good
		return false;
	}
		

	/// <summary>
	/// Measures the three edges by 3D length and returns true at the first one longer than
	/// sizeThreshold.
	/// </summary>
	public static bool IsAnyEdgeOfTriangleAboveSize (Vector3 vert1, Vector3 vert2, Vector3 vert3, float sizeThreshold)
	{
		var oneEdgeIsGreaterThanSize = Vector3.Distance(vert1, vert2);
		if ( oneEdgeIsGreaterThanSize > sizeThreshold )
		{
			return true;
		}
		
		oneEdgeIsGreaterThanSize = Vector3.Distance(vert2, vert3);
		if ( oneEdgeIsGreaterThanSize > sizeThreshold )
		{
			return true;
		}
		
		oneEdgeIsGreaterThanSize = Vector3.Distance(vert3, vert1);
		if ( oneEdgeIsGreaterThanSize > sizeThreshold )
		{
			return true;
		}
		
		return false;
	}



	public static void DebugLogMeshVertices( Mesh mesh )
	{
		Debug.Log("Mesh: "+mesh.name + " has "+ mesh.vertices.Length+ " vertices");
	}

	/// <summary>
	/// Walks the index list three at a time and adds half the cross-product magnitude of each
	/// triangle, giving total surface area in mesh-local units.
	/// </summary>
	public static float CalculateArea( Mesh mesh ) {

		float area = 0;
		
		for ( int index = 0; index < mesh.triangles.Length; index+=3 ) {
			Vector3 vertex1 = mesh.vertices[ mesh.triangles[ index ] ];
			Vector3 vertex2 = mesh.vertices[ mesh.triangles[ index + 1 ] ];
			Vector3 vertex3 = mesh.vertices[ mesh.triangles[ index + 2 ] ];
			
			var side1 = vertex1 - vertex2;
			var side2 = vertex1 - vertex3;
			
			var crossProduct = Vector3.Cross(side1, side2);
			area += crossProduct.magnitude * 0.5f;
		}
		

		return area;
	}
	
	
	
	/// <summary>
	/// Depth-first search. A child with a matching name is returned at once; otherwise its subtree
	/// is searched before the next sibling, so a deep match under an earlier child wins over a
	/// later direct child. Returns null when nothing matches.
	/// </summary>
	public static Transform FindDescendentTransform(this Transform searchTransform, string descendantName)
	{
	  Transform returnVal = null;
	  var countChildren = searchTransform.childCount;
	  for(var childIndex = 0; childIndex < countChildren; childIndex++)
	  {
		var currentChild = searchTransform.GetChild( childIndex );
		
		if ( currentChild.name != descendantName && currentChild.childCount > 0 )
		{	
			var found = FindDescendentTransform( currentChild, descendantName); //check the children...in case names are same in hieracrhy
			if ( found == null )
			{
				continue; //move onto next child
			}
			else
			{
				returnVal = found;
				break;
			}
		}
		else if (currentChild.name != descendantName && currentChild.childCount == 0) {
			//this one doesn't have children
			continue;
		}
		else {
			returnVal = currentChild;
			break;		
		}		
	  }
		
		
	  return returnVal;
	}
	
	
	
	/// <summary>
	/// Searches the controller's clips by name. A miss logs a warning and returns 0, so a missing
	/// clip looks the same as a zero-length one.
	/// </summary>
	public static float GetAnimationClipLength(Animator animator, string clipName)
	{
		var animController = animator.runtimeAnimatorController;

		for( int i = 0; i < animController.animationClips.Length; i++ )
		{
			if( animController.animationClips[ i ].name == clipName )
			{
				return animController.animationClips[ i ].length;
			}
		}
		
		Debug.LogWarning("Could not find anim clip named "+clipName + " in animator: "+ animator.name);

		return 0f;
	}
	
	
	public static void CreateDebugVisualAtPoint( Vector3 position, float scale )
	{
		var gameobject = GameObject.CreatePrimitive(PrimitiveType.Cube);
		gameobject.transform.position = position;
		gameobject.transform.localScale = new Vector3(scale, scale, scale); //default size 1m
		gameobject.name = "Debug_cube";

		var renderer = gameobject.GetComponent<Renderer>();
		renderer.material = null;
		
		Debug.LogWarning("This should never happen outside of debugging!");
	}
	
	
	/// <summary>
	/// Returns the stored int if the key exists; otherwise it stores and returns defaultVal. The
	/// float and string overloads below work the same way, and the type of defaultVal picks the
	/// overload.
	/// </summary>
	public static int GetPrefOrCreateIfNotExist( string playerPrefKey, int defaultVal )
	{
		int val;
		var exists = PlayerPrefs.HasKey( playerPrefKey );
		if (exists)
		{
			val = PlayerPrefs.GetInt( playerPrefKey );
		}
		else
		{
			Debug.LogWarning("Trying to get key "+playerPrefKey + " from player prefs but doesn't exist. Creating new entry with val: "+defaultVal);
			PlayerPrefs.SetInt( playerPrefKey, defaultVal );
			val = defaultVal;
		}
		
		
		return val;
	}
	
	
	public static float GetPrefOrCreateIfNotExist( string playerPrefKey, float defaultVal )
	{
		float val;
		var exists = PlayerPrefs.HasKey( playerPrefKey );
		if (exists)
		{
			val = PlayerPrefs.GetFloat( playerPrefKey );
		}
		else
		{
			Debug.LogWarning("Trying to get key "+playerPrefKey + " from player prefs but doesn't exist. Creating new entry with val: "+defaultVal);
			PlayerPrefs.SetFloat( playerPrefKey, defaultVal );
			val = defaultVal;
		}
		
		return val;
	}
	
	
	
	public static string GetPrefOrCreateIfNotExist( string playerPrefKey, string defaultVal )
	{
		string val;
		var exists = PlayerPrefs.HasKey( playerPrefKey );
		if (exists)
		{
			val = PlayerPrefs.GetString( playerPrefKey );
		}
		else
		{
			Debug.LogWarning("Trying to get key "+playerPrefKey + " from player prefs but doesn't exist. Creating new entry with val: "+defaultVal);
			PlayerPrefs.SetString( playerPrefKey, defaultVal );
			val = defaultVal;
		}
		
		return val;
	}
	
	
	
	/// <summary>
	/// Substring search that returns true at the first hit and false for an empty array. An empty
	/// entry always matches, because IndexOf returns 0 for it.
	/// </summary>
	public static bool DoesStringExist( string stringToSearch, string[] listOfStringsToFind )
	{
		foreach( var partialString in listOfStringsToFind)
		{
			var result = stringToSearch.IndexOf(partialString);
			if ( result >= 0 )
			{
				//found
				return true;
			}
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Destroys every descendant, inactive ones included, but not the parent. Destroy is deferred
	/// until the end of the frame, so the children still exist right after this returns.
	/// </summary>
	public static void RemoveChildren<T>(this T parent) where T : Component {
		if ( parent == null ) {
			return;
		}
		
		var transforms = parent.GetComponentsInChildren<Transform>(true);
		foreach ( var trans in transforms ) {
			if ( trans == parent.transform ){
				continue;
			}
			
			UnityEngine.Object.Destroy( trans.gameObject );
		}
	}
	
	
	
	
	/// <summary>
	/// Searches descendants, inactive ones included, and skips the parent itself. Returns the first
	/// name match in GetComponentsInChildren order, or null.
	/// </summary>
	public static GameObject FindChildByName<T>(this T parent, string name) where T : Component {
		if ( parent == null ){
			return null;	
		}
		
		var transforms = parent.GetComponentsInChildren<Transform>(true);
		foreach ( var trans in transforms ) {
			if ( trans == parent.transform ){
				continue;
			}

			if ( trans.name == name ) {
				return trans.gameObject;
			}
		}
		
		return null;
	}
	
	
	
	public static void SetChildrenLayer<T>(this GameObject target, string layerName) where T : Component {
		var index = LayerMask.NameToLayer(layerName);
		
		SetChildrenLayer<T>(target, index);	
	}
		
		
	/// <summary>
	/// Only active objects that carry a Renderer get the new layer; other objects in the hierarchy
	/// keep theirs.
	/// </summary>
	public static void SetChildrenLayer<T>(this GameObject target, int layerIndex) where T : Component {
		var children = target.GetComponentsInChildren<Renderer>();
		
		if ( children != null ) {
			foreach( var renderer in children ) {
				renderer.gameObject.layer = layerIndex;
			}	
		}		
	}
	
	
	
	/// <summary>
	/// The runtime type of defaultVal picks the conversion. For bool, the result is true only for
	/// "on", "1" or "true" in any letter case. For int, float and DateTime, defaultVal is kept when
	/// parsing fails. For any other type, the raw string is returned.
	/// </summary>
	public static T ToValue<T>(this string target, T defaultVal = default(T)) {
		object o = defaultVal;
		if (defaultVal is bool) {
			List<string> falseStrings = new List<string> { "on", "1", "true" };
			o = falseStrings.Contains(target.ToLower());
		}
		else if (defaultVal is int) {
			var value = 0;
			if (int.TryParse(target, out value)) o = value;
		}
		else if (defaultVal is float) {
			var value = 0.0f;
			if (float.TryParse(target, out value)) o = value;
		}
		else if (defaultVal is DateTime) {
			var value = DateTime.Now;
			if (DateTime.TryParse(target, out value)) o = value;
		}
		else {
			o = target;
		}
		
		return (T) o;
	}
}
