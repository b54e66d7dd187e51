/*
 * Draws a two-column panel of buttons, one per zombie animation, and stores the chosen code in the
 * static Variable.animacion. Animaciones reads that value every frame, so this script only writes
 * the number and never touches the Animation component. The codes here must stay in step with the
 * clip mapping in Animaciones.
 */
using UnityEngine;

public class Buttons : MonoBehaviour
{
/// <summary>
/// OnGUI can run several times per frame, once per GUI event. GUI.Button returns true only on the
/// event that completes a click, so each click writes its code once.
/// </summary>
void OnGUI () {
//////////////////idle//////////////////
	if (GUI.Button (new Rect (10,40,80,18), "Idle_1")) 
		{ Variable.animacion = 1;}

	// Each Rect is x, y, width and height in screen pixels. The first column sits at x 10, and
	// each button is 20 pixels below the one before and 18 high, which leaves a 2-pixel gap.
	if (GUI.Button (new Rect (10,60,80,18), "Idle_2")) 
		{ Variable.animacion = 2;}

	if (GUI.Button (new Rect (10,80,80,18), "Idle_3")) 
		{ Variable.animacion = 3;}

	if (GUI.Button (new Rect (10,100,80,18), "Idle_4")) 
		{ Variable.animacion = 4;}
//////////////////walk//////////////////
	if (GUI.Button (new Rect (10,120,80,18), "Walk_1")) 
		{ Variable.animacion = 5;}

	if (GUI.Button (new Rect (10,140,80,18), "Walk_2")) 
		{ Variable.animacion = 6;}

	if (GUI.Button (new Rect (10,160,80,18), "Walk_3")) 
		{ Variable.animacion = 7;}

	if (GUI.Button (new Rect (10,180,80,18), "Walk_4")) 
		{ Variable.animacion = 8;}

	if (GUI.Button (new Rect (10,200,80,18), "Walk_5")) 
		{ Variable.animacion = 9;}
//////////////////dead//////////////////
	if (GUI.Button (new Rect (10,220,80,18), "Dead_1")) 
		{ Variable.animacion = 10;}

	if (GUI.Button (new Rect (10,240,80,18), "Dead_2")) 
		{ Variable.animacion = 11;}

//////////////////run//////////////////
	if (GUI.Button (new Rect (10,260,80,18), "Run_1")) 
		{ Variable.animacion = 12;}

	if (GUI.Button (new Rect (10,280,80,18), "Run_2")) 
		{ Variable.animacion = 13;}
//////////////////shot//////////////////
	if (GUI.Button (new Rect (10,300,80,18), "Shot_1")) 
		{ Variable.animacion = 14;}

	if (GUI.Button (new Rect (10,320,80,18), "Shot_2")) 
		{ Variable.animacion = 15;}

	if (GUI.Button (new Rect (10,340,80,18), "Shot_Dn")) 
		{ Variable.animacion = 16;}

	if (GUI.Button (new Rect (10,360,80,18), "Headshot")) 
		{ Variable.animacion = 17;}

	if (GUI.Button (new Rect (10,380,80,18), "Hypershot")) 
		{ Variable.animacion = 18;}
//////////////////stand_up//////////////////
	if (GUI.Button (new Rect (100,40,80,18), "Stand_up1")) 
		{ Variable.animacion = 19;}

	// The second column at x 100 starts again at y 40, beside Idle_1, and steps down by 20 pixels
	// to Attack_3 at y 220.
	if (GUI.Button (new Rect (100,60,80,18), "Stand_up2")) 
		{ Variable.animacion = 20;}
//////////////////crawling//////////////////
	if (GUI.Button (new Rect (100,80,80,18), "Crawling")) 
		{ Variable.animacion = 21;}

	if (GUI.Button (new Rect (100,100,80,18), "Cw.Attack")) 
		{ Variable.animacion = 22;}

	if (GUI.Button (new Rect (100,120,80,18), "Cw.Shot")) 
		{ Variable.animacion = 23;}

	if (GUI.Button (new Rect (100,140,80,18), "Eating:Cw")) 
		{ Variable.animacion = 24;}

	if (GUI.Button (new Rect (100,160,80,18), "CW_dead")) 
		{ Variable.animacion = 25;}
//////////////////Attack//////////////////
	if (GUI.Button (new Rect (100,180,80,18), "Attack_1")) 
		{ Variable.animacion = 26;}

	if (GUI.Button (new Rect (100,200,80,18), "Attack_2")) 
		{ Variable.animacion = 27;}
		
	if (GUI.Button (new Rect (100,220,80,18), "Attack_3")) 
		{ Variable.animacion = 28;}

}
}
