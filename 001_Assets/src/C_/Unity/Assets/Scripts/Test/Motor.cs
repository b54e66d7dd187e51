using UnityEngine;

public class Motor : MonoBehaviour {
	private CharacterController controller;
	public Vector3 moveDirection;
	public float speed = 2;
	// Use this for initialization
	void Start () {
		controller = GetComponent<CharacterController>();
		moveDirection = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update () {
		// Zero direction skips Move. speed is in units per second.
		if(Vector3.zero != moveDirection)
			controller.Move(moveDirection * speed * Time.deltaTime);
	}
}
