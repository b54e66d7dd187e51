/*
 * Each frame, sizes the box collider to the scale of the child Background and centers it at half
 * that width.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProgressBoxCollider : MonoBehaviour 
{
	public BoxCollider collider;
	
	// Use this for initialization

	void Start () {
	
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(collider){
			Vector3 scalesize=transform.Find("Background").localScale;
			Vector3 temp=collider.size;
			temp.x=scalesize.x;
			temp.y=scalesize.y;
			
			collider.size=temp;
			
			temp=collider.center;
			// A bar 200 wide gets a center x of 100.
			temp.x=collider.size.x*0.5f;
		   	collider.center=temp;
		}else{
			Debug.Log("collider is null");	
		}
	
	
	
	}
}
