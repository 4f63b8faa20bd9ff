/*
 * Drives an EV3 robot with drive motors B and C, light readings on ports 1, 2 and 3, a color
 * sensor on port 4 and a motor D. It first moves past six positions and reads a port 4 code at
 * each into array a. It then picks out the first three positions whose code is neither 0 nor 1 as
 * c1, c2 and c3. For each chosen index it closes D, follows a fixed route of junction hops picked
 * by that index, opens D, backs off, turns round and follows the mirror route back. Every hop is
 * built from the same shared pieces: line() for one steering step, go/left/right/around for moves
 * at a junction, and a loop that calls line() until port 1 reads at or below black.
 */
using Microsoft.SmallBasic.Library;
using Microsoft.SmallBasic.Library.Internal;
using SmallBasicEV3Extension;

internal sealed class _SmallBasicProgram
{
	/// <summary>
	/// Gain in line(): the port 1 minus port 2 difference is multiplied by it before being added to
	/// or taken from v.
	/// </summary>
	private static Primitive k;

	private static Primitive gray;

	/// <summary>
	/// Base power in line(); both drive motors get it when ports 1 and 2 read the same.
	/// </summary>
	private static Primitive v;

	/// <summary>
	/// Index 0 to 5 of the first chosen slot. It starts at 9, which matches no branch, so if no
	/// slot qualifies, every route and turn block that tests it is skipped. c2 and c3 work the same
	/// way.
	/// </summary>
	private static Primitive c1;

	private static Primitive c2;

	private static Primitive c3;

	/// <summary>
	/// Threshold for junctions and turns: a reading at or below 7 counts as a hit.
	/// </summary>
	private static Primitive black;

	/// <summary>
	/// Steering error, shared by the first approach and line(), and overwritten on every step.
	/// </summary>
	private static Primitive u;

	private static Primitive i;

	/// <summary>
	/// One-based array of six raw port 4 codes. The selection scans overwrite each chosen entry
	/// with 0.
	/// </summary>
	private static Primitive a;

	internal static void _Main()
	{
		SmallBasicApplication.BeginProgram();
		k = 1.25;
		gray = 28;
		v = 55;
		c1 = 9;
		c2 = 9;
		c3 = 9;
		// Ports 1 and 2 are set to mode 0 and read as percentages by every follow loop; port 4 in
		// mode 2 is read raw below.
		Sensor.SetMode(1, 0);
		Sensor.SetMode(2, 0);
		// Reverses B's direction for all later commands, so every power, move and sync value given
		// for B acts reversed.
		Motor.Invert("b");
		Sensor.SetMode(4, 2);
		black = 7;
		// Creeps at power 20 until port 2 reads 10 or below, reissuing the same start on each
		// pass.
		while (Sensor.ReadPercent(2) > 10)
		{
			Motor.StartPower("BC", 20);
		}
		Motor.Stop("BC", "true");
		Motor.ResetCount("BC");
		// Distance is the mean of the B and C counts in degrees; this leg ends once it reaches 48.
		while ((Motor.GetCount("B") + Motor.GetCount("c")) / 2 < 48)
		{
			// Proportional step on ports 2 and 3 at base 40 with gain 0.4. For example, port 2 at
			// 60 and port 3 at 20 give u=40, so C gets 24 and B gets 56.
			u = Sensor.ReadPercent(2) - Sensor.ReadPercent(3);
			Motor.StartPower("C", 40 - u * 0.4);
			Motor.StartPower("B", 40 + u * 0.4);
		}
		Motor.Stop("BC", "false");
		// Six slot visits; i runs from 1 to 6 and doubles as the array index.
		for (i = 1; i <= 6; i += 1)
		{
			// The 300 ms pause comes between the previous stop and the port 4 read. Slot i is read
			// before this iteration moves, so the first code comes from where the approach
			// stopped.
			Program.Delay(300);
			a = Primitive.SetArrayValue(Sensor.ReadRawValue(4, 0), a, i);
			// Both loops below share this reset, so the 68.2 limit is a total from here and not a
			// distance past the 41.
			Motor.ResetCount("BC");
			while ((Motor.GetCount("B") + Motor.GetCount("c")) / 2 < 41)
			{
				line();
			}
			Motor.Stop("BC", "false");
			// Creeps at 20 until port 4 gives code 2, 4 or 5 or the mean count reaches 68.2,
			// whichever comes first.
			while (Primitive.op_And(Primitive.op_And(Primitive.op_And(Sensor.ReadRawValue(4, 0) != 2, Sensor.ReadRawValue(4, 0) != 4), Sensor.ReadRawValue(4, 0) != 5), (Motor.GetCount("B") + Motor.GetCount("c")) / 2 < 68.2))
			{
				Motor.StartPower("BC", 20);
			}
			Motor.Stop("BC", "false");
		}
		// First of three identical scans. It finds the lowest index whose code is neither 0 nor 1,
		// stores that index minus one, and writes 0 there so later scans skip it. For example, a =
		// 0,3,1,5,6,0 gives c1=1, c2=3 and c3=4.
		if (Primitive.op_And(Primitive.GetArrayValue(a, 1) != 0, Primitive.GetArrayValue(a, 1) != 1))
		{
			c1 = 0;
			a = Primitive.SetArrayValue(0, a, 1);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 2) != 0, Primitive.GetArrayValue(a, 2) != 1))
		{
			c1 = 1;
			a = Primitive.SetArrayValue(0, a, 2);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 3) != 0, Primitive.GetArrayValue(a, 3) != 1))
		{
			c1 = 2;
			a = Primitive.SetArrayValue(0, a, 3);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 4) != 0, Primitive.GetArrayValue(a, 4) != 1))
		{
			c1 = 3;
			a = Primitive.SetArrayValue(0, a, 4);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 5) != 0, Primitive.GetArrayValue(a, 5) != 1))
		{
			c1 = 4;
			a = Primitive.SetArrayValue(0, a, 5);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 6) != 0, Primitive.GetArrayValue(a, 6) != 1))
		{
			c1 = 5;
			a = Primitive.SetArrayValue(0, a, 6);
		}
		// Same scan for c2; the entry taken by c1 is already 0, so it cannot be picked twice.
		if (Primitive.op_And(Primitive.GetArrayValue(a, 1) != 0, Primitive.GetArrayValue(a, 1) != 1))
		{
			c2 = 0;
			a = Primitive.SetArrayValue(0, a, 1);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 2) != 0, Primitive.GetArrayValue(a, 2) != 1))
		{
			c2 = 1;
			a = Primitive.SetArrayValue(0, a, 2);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 3) != 0, Primitive.GetArrayValue(a, 3) != 1))
		{
			c2 = 2;
			a = Primitive.SetArrayValue(0, a, 3);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 4) != 0, Primitive.GetArrayValue(a, 4) != 1))
		{
			c2 = 3;
			a = Primitive.SetArrayValue(0, a, 4);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 5) != 0, Primitive.GetArrayValue(a, 5) != 1))
		{
			c2 = 4;
			a = Primitive.SetArrayValue(0, a, 5);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 6) != 0, Primitive.GetArrayValue(a, 6) != 1))
		{
			c2 = 5;
			a = Primitive.SetArrayValue(0, a, 6);
		}
		// Same scan for c3, after the entries for c1 and c2 have been zeroed.
		if (Primitive.op_And(Primitive.GetArrayValue(a, 1) != 0, Primitive.GetArrayValue(a, 1) != 1))
		{
			c3 = 0;
			a = Primitive.SetArrayValue(0, a, 1);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 2) != 0, Primitive.GetArrayValue(a, 2) != 1))
		{
			c3 = 1;
			a = Primitive.SetArrayValue(0, a, 2);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 3) != 0, Primitive.GetArrayValue(a, 3) != 1))
		{
			c3 = 2;
			a = Primitive.SetArrayValue(0, a, 3);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 4) != 0, Primitive.GetArrayValue(a, 4) != 1))
		{
			c3 = 3;
			a = Primitive.SetArrayValue(0, a, 4);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 5) != 0, Primitive.GetArrayValue(a, 5) != 1))
		{
			c3 = 4;
			a = Primitive.SetArrayValue(0, a, 5);
		}
		else if (Primitive.op_And(Primitive.GetArrayValue(a, 6) != 0, Primitive.GetArrayValue(a, 6) != 1))
		{
			c3 = 5;
			a = Primitive.SetArrayValue(0, a, 6);
		}
		// Shows the three chosen indices at y 10, 20 and 30, so the picks can be checked before
		// the robot sets off.
		LCD.Clear();
		LCD.Text(1, 10, 10, 1, c1);
		LCD.Text(1, 10, 20, 1, c2);
		LCD.Text(1, 10, 30, 1, c3);
		// Follows until port 1 reads at or below black, then brakes; every hop below uses this
		// pattern.
		while (!(Sensor.ReadPercent(1) <= black))
		{
			line();
		}
		Motor.Stop("BC", "true");
		// Runs D at -30 for 700 ms before the first trip.
		close();
		// Outbound route for c1. Indices 0 and 1 start with go() straight across the junction, and
		// 2 to 5 start with right(). Each hop ends braked on the next junction.
		if (c1 == 0)
		{
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c1 == 1)
		{
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c1 == 2)
		{
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c1 == 3)
		{
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c1 == 4)
		{
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c1 == 5)
		{
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		// Opens D, backs 100 degrees at power -40 with a brake, then around() reverses the heading
		// for the return.
		open();
		Motor.Move("bc", -40, 100, "true");
		around();
		// Return routes pass as many junctions as the route out and always begin with a follow,
		// because around() has already reversed the heading.
		if (c1 == 0)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c1 == 1)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c1 == 2)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c1 == 3)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c1 == 4)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c1 == 5)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		// After the first return, D is closed again before the second trip.
		close();
		// Chooses the heading for the second trip from the last index and the next one. If both
		// are in 0–1, or both in 2–5, it calls around(); 0–1 then 2–5 gives left(); 2–5 then 0–1
		// gives right(). For example, c1=1 and c2=3 give left(). A 9 in either value matches no
		// group, so no turn is made.
		if (Primitive.op_Or(c1 == 0, c1 == 1))
		{
			if (Primitive.op_Or(c2 == 0, c2 == 1))
			{
				around();
			}
			else if (Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(c2 == 2, c2 == 3), c2 == 4), c2 == 5))
			{
				left();
			}
		}
		else if (Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(c1 == 2, c1 == 3), c1 == 4), c1 == 5))
		{
			if (Primitive.op_Or(c2 == 0, c2 == 1))
			{
				right();
			}
			else if (Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(c2 == 2, c2 == 3), c2 == 4), c2 == 5))
			{
				around();
			}
		}
		// Routes for c2. Indices 0 and 1 match the c1 table, but 2 to 5 drop the leading right()
		// because the turn above replaces it, so they start with a follow.
		if (c2 == 0)
		{
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c2 == 1)
		{
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c2 == 2)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c2 == 3)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c2 == 4)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c2 == 5)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		// Same drop-off and reversal as the first trip; the return table below is the same as the
		// one for c1.
		open();
		Motor.Move("bc", -40, 100, "true");
		around();
		if (c2 == 0)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c2 == 1)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c2 == 2)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c2 == 3)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c2 == 4)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c2 == 5)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		close();
		// Same heading rule for the third trip, using c2 as the last index and c3 as the next.
		if (Primitive.op_Or(c2 == 0, c2 == 1))
		{
			if (Primitive.op_Or(c3 == 0, c3 == 1))
			{
				around();
			}
			else if (Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(c3 == 2, c3 == 3), c3 == 4), c3 == 5))
			{
				left();
			}
		}
		else if (Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(c2 == 2, c2 == 3), c2 == 4), c2 == 5))
		{
			if (Primitive.op_Or(c3 == 0, c3 == 1))
			{
				right();
			}
			else if (Primitive.op_Or(Primitive.op_Or(Primitive.op_Or(c3 == 2, c3 == 3), c3 == 4), c3 == 5))
			{
				around();
			}
		}
		// Routes for c3 follow the c2 table, with the same dropped leading right() for 2 to 5.
		if (c3 == 0)
		{
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c3 == 1)
		{
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c3 == 2)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c3 == 3)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c3 == 4)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c3 == 5)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		open();
		Motor.Move("bc", -40, 100, "true");
		around();
		if (c3 == 0)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c3 == 1)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c3 == 2)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c3 == 3)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c3 == 4)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			go();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			right();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		else if (c3 == 5)
		{
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
			left();
			while (!(Sensor.ReadPercent(1) <= black))
			{
				line();
			}
			Motor.Stop("BC", "true");
		}
		// After the third return, one more left() and follow reach a junction, then both motors
		// drive 400 degrees at power 20 and brake.
		left();
		while (!(Sensor.ReadPercent(1) <= black))
		{
			line();
		}
		Motor.Stop("BC", "true");
		Motor.Move("BC", 20, 400, "true");
		TextWindow.PauseIfVisible();
		SmallBasicApplication.EndProgram();
	}

	/// <summary>
	/// Runs D at 60 for a fixed 700 ms, then brakes. The move is timed rather than counted, so no
	/// position of D is checked.
	/// </summary>
	internal static void open()
	{
		Motor.Start("D", 60);
		Program.Delay(700);
		Motor.Stop("D", "true");
	}

	/// <summary>
	/// Mirror of open(): D runs the other way at half the power (-30) for the same 700 ms, then
	/// brakes.
	/// </summary>
	internal static void close()
	{
		Motor.Start("D", -30);
		Program.Delay(700);
		Motor.Stop("D", "true");
	}

	/// <summary>
	/// One proportional steering step, not a loop; callers repeat it until their own exit test, and
	/// both motors are left running. For example, port 1 at 40 and port 2 at 20 give u=20, so C
	/// gets 55-25=30 and B gets 55+25=80. At u=50, B's value is 117.5, past 100.
	/// </summary>
	internal static void line()
	{
		u = Sensor.ReadPercent(1) - Sensor.ReadPercent(2);
		Motor.StartPower("C", v - u * k);
		Motor.StartPower("B", v + u * k);
	}

	/// <summary>
	/// Goes 70 degrees forward, then spins in place with B at -20 and C at 20 for a fixed 230
	/// degrees without braking. It keeps spinning until port 2 reads at or below black, brakes,
	/// then turns back 60 degrees the other way with a brake.
	/// </summary>
	internal static void left()
	{
		go();
		Motor.MoveSync("BC", -20, 20, 230, "false");
		while (Sensor.ReadPercent(2) > black)
		{
			Motor.StartSync("BC", -20, 20);
		}
		Motor.Stop("bc", "true");
		Motor.MoveSync("BC", 20, -20, 60, "true");
	}

	/// <summary>
	/// Mirror of left(): it spins with B at 20 and C at -20 and watches port 1 instead of port 2.
	/// </summary>
	internal static void right()
	{
		go();
		Motor.MoveSync("BC", 20, -20, 230, "false");
		while (Sensor.ReadPercent(1) > black)
		{
			Motor.StartSync("BC", 20, -20);
		}
		Motor.Stop("bc", "true");
		Motor.MoveSync("BC", -20, 20, 60, "true");
	}

	/// <summary>
	/// Spins the same way as right() but without a go() first, and for a fixed 370 degrees before
	/// watching port 1. No separate stop comes before the 60-degree counter-turn.
	/// </summary>
	internal static void around()
	{
		Motor.MoveSync("BC", 20, -20, 370, "false");
		while (Sensor.ReadPercent(1) > black)
		{
			Motor.StartSync("BC", 20, -20);
		}
		Motor.MoveSync("BC", -20, 20, 60, "true");
	}

	/// <summary>
	/// Drives both motors 70 degrees at power 40 with a brake. It carries the robot straight across
	/// a junction, and left() and right() call it first.
	/// </summary>
	internal static void go()
	{
		Motor.Move("BC", 40, 70, "true");
	}
}
