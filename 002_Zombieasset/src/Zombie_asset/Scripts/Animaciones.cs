/*
 * Plays the zombie animation that matches the shared Variable.animacion code, which the Buttons
 * script sets from on-screen buttons. Every frame, Update maps codes 1 to 28 onto clip names and
 * cross-fades the GameObject's legacy Animation component toward that clip. A new button press
 * therefore takes effect on the next frame.
 */
using UnityEngine;

public class Animaciones : MonoBehaviour
{
/// <summary>
/// Runs every frame, so the clip for the current code is requested again each frame until the code
/// changes. Each string must match the name of a clip on the Animation component.
/// </summary>
void Update () {

// Each code equals one value only, so at most one CrossFade call runs per frame. The starting
// value of 1 in Variable makes idle_1 the first clip. A code outside 1 to 28 matches no branch and
// leaves whatever clip is already playing.
if(Variable.animacion == 1)		
		animation.CrossFade("idle_1");
//////////////////idle//////////////////		
if(Variable.animacion == 2)		
		animation.CrossFade("idle_2");

else if(Variable.animacion == 3)		
		animation.CrossFade("idle_3");

else if(Variable.animacion == 4)		
		animation.CrossFade("idle_4");
//////////////////walk//////////////////		
if(Variable.animacion == 5)		
		animation.CrossFade("Walk_1");

else if(Variable.animacion == 6)		
		animation.CrossFade("Walk_2");

else if(Variable.animacion == 7)		
		animation.CrossFade("Walk_3");

else if(Variable.animacion == 8)		
		animation.CrossFade("Walk_4");

else if(Variable.animacion == 9)		
		animation.CrossFade("Walk_5");
//////////////////dead//////////////////
else if(Variable.animacion == 10)		
		animation.CrossFade("Dead_1_Falling_front");

else if(Variable.animacion == 11)		
		animation.CrossFade("Dead_2_Falling_Back");
//////////////////run//////////////////		
else if(Variable.animacion == 12)		
		animation.CrossFade("Run_1");

else if(Variable.animacion == 13)		
		animation.CrossFade("Run_2");
//////////////////getting_shot//////////////////
else if(Variable.animacion == 14)		
		animation.CrossFade("Getting_shot_1");

else if(Variable.animacion == 15)		
		animation.CrossFade("Getting_shot_2");

else if(Variable.animacion == 16)		
		animation.CrossFade("Getting_shot_down");

else if(Variable.animacion == 17)		
		animation.CrossFade("Headshot");

else if(Variable.animacion == 18)		
		animation.CrossFade("Getting_Hypershot");
//////////////////stand up//////////////////
else if(Variable.animacion == 19)		
		animation.CrossFade("Stand_Up_from_back");

else if(Variable.animacion == 20)		
		animation.CrossFade("Stand_up_from_crawling_or_ff");
//////////////////crawling//////////////////		
else if(Variable.animacion == 21)		
		animation.CrossFade("Crawling");

else if(Variable.animacion == 22)		
		animation.CrossFade("Crawling_Attack");

else if(Variable.animacion == 23)		
		animation.CrossFade("Crawling_Getting_Shot");

else if(Variable.animacion == 24)		
		animation.CrossFade("Eating_crawling");

else if(Variable.animacion == 25)		
		animation.CrossFade("Crawling_dead");
//////////////////attack//////////////////		
else if(Variable.animacion == 26)		
		animation.CrossFade("Attack_1");

else if(Variable.animacion == 27)		
		animation.CrossFade("Attack_2");

else if(Variable.animacion == 28)		
		animation.CrossFade("Attack_3");

}
}
