public class PlayerController
{
	// hit parts, the damageMode of FPSGamemaster.onDamage (SimpleBullet's order)
	public class BodyType
	{
		public const int Head = 0;
		public const int Neck = 1;
		public const int Body = 2;
		public const int RightLeg = 3;
		public const int Tail = 4;
		public const int LeftLeg = 5;
	}
}
