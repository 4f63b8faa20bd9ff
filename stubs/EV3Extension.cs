// Stand-in for the Small Basic EV3 extension (SmallBasicEV3Extension), which drives a LEGO EV3
// brick that this machine lacks. It simulates the brick on a course read from a file and prints
// each command that the program gives, as the call with its arguments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SmallBasic.Library;

namespace SmallBasicEV3Extension
{
	/// <summary>
	/// Motors A to D, each with a power and a tacho count in degrees. Every call first lets each
	/// started motor turn by power / 100 degrees.
	/// </summary>
	public static class Motor
	{
		private static readonly decimal[] power = new decimal[4];

		private static readonly decimal[] count = new decimal[4];

		private static readonly bool[] inverted = new bool[4];

		/// <summary>
		/// Half the sum of the degrees, taken unsigned, that B and C have turned since the start.
		/// </summary>
		internal static decimal Travel { get; private set; }

		/// <summary>
		/// Flips the direction in which the motor turns and in which its count reads alike, so the
		/// count follows the commands given.
		/// </summary>
		public static void Invert(Primitive ports)
		{
			Turn();
			Print("Motor.Invert", ports);
			foreach (int motor in Motors(ports))
			{
				inverted[motor] = !inverted[motor];
			}
		}

		public static void Start(Primitive ports, Primitive speed)
		{
			Turn();
			Print("Motor.Start", ports, speed);
			SetPower(ports, speed.Number);
		}

		public static void StartPower(Primitive ports, Primitive power)
		{
			Turn();
			SetPower(ports, power.Number);
		}

		public static void StartSync(Primitive ports, Primitive speed1, Primitive speed2)
		{
			Turn();
			int[] motors = Motors(ports);
			power[motors[0]] = speed1.Number;
			power[motors[1]] = speed2.Number;
		}

		public static void Stop(Primitive ports, Primitive brake)
		{
			Turn();
			Print("Motor.Stop", ports, brake);
			SetPower(ports, 0);
		}

		public static void ResetCount(Primitive ports)
		{
			Turn();
			foreach (int motor in Motors(ports))
			{
				count[motor] = 0;
			}
		}

		public static Primitive GetCount(Primitive port)
		{
			Turn();
			int motor = Motors(port)[0];
			return inverted[motor] ? -count[motor] : count[motor];
		}

		/// <summary>
		/// Turns each motor the given degrees in the sign of speed and leaves it stopped.
		/// </summary>
		public static void Move(Primitive ports, Primitive speed, Primitive degrees, Primitive brake)
		{
			Turn();
			Print("Motor.Move", ports, speed, degrees, brake);
			foreach (int motor in Motors(ports))
			{
				Rotate(motor, Math.Sign(speed.Number) * degrees.Number);
				power[motor] = 0;
			}
		}

		/// <summary>
		/// Turns the faster motor the given degrees and the other in proportion, then leaves both
		/// stopped.
		/// </summary>
		public static void MoveSync(Primitive ports, Primitive speed1, Primitive speed2, Primitive degrees, Primitive brake)
		{
			Turn();
			Print("Motor.MoveSync", ports, speed1, speed2, degrees, brake);
			int[] motors = Motors(ports);
			decimal faster = Math.Max(Math.Abs(speed1.Number), Math.Abs(speed2.Number));
			Rotate(motors[0], degrees.Number * speed1.Number / faster);
			Rotate(motors[1], degrees.Number * speed2.Number / faster);
			power[motors[0]] = 0;
			power[motors[1]] = 0;
		}

		/// <summary>
		/// Lets each started motor turn by its share of one call.
		/// </summary>
		internal static void Turn()
		{
			for (int motor = 0; motor < power.Length; motor++)
			{
				Rotate(motor, power[motor] / 100);
			}
		}

		/// <summary>
		/// Prints a command as the call with its arguments as given.
		/// </summary>
		internal static void Print(string call, params Primitive[] arguments)
		{
			Console.WriteLine(call + "(" + string.Join(", ", arguments.Select(argument => argument.ToString())) + ")");
		}

		private static void SetPower(Primitive ports, decimal value)
		{
			foreach (int motor in Motors(ports))
			{
				power[motor] = value;
			}
		}

		/// <summary>
		/// Turns a motor by degrees as commanded; an inverted one turns the other way.
		/// </summary>
		private static void Rotate(int motor, decimal degrees)
		{
			count[motor] += inverted[motor] ? -degrees : degrees;
			if (motor == 1 || motor == 2)
			{
				Travel += Math.Abs(degrees) / 2;
			}
		}

		/// <summary>
		/// Motor numbers 0 to 3 for the letters A to D of a port, in either case.
		/// </summary>
		private static int[] Motors(Primitive ports)
		{
			return ports.ToString().ToUpperInvariant().Select(letter => letter - 'A').ToArray();
		}
	}

	/// <summary>
	/// Sensors read the course: each port reads the cell of its line at floor(travel / 10).
	/// </summary>
	public static class Sensor
	{
		private static readonly Dictionary<string, Primitive[]> course = Load();

		/// <summary>
		/// The port keeps its mode: the course gives its values in the mode that the program sets.
		/// </summary>
		public static void SetMode(Primitive port, Primitive mode)
		{
			Motor.Turn();
			Motor.Print("Sensor.SetMode", port, mode);
		}

		public static Primitive ReadPercent(Primitive port)
		{
			Motor.Turn();
			return Read(port);
		}

		public static Primitive ReadRawValue(Primitive port, Primitive index)
		{
			Motor.Turn();
			return Read(port);
		}

		private static Primitive Read(Primitive port)
		{
			Primitive[] values = course[port.ToString()];
			return values[(int)(Motor.Travel / 10) % values.Length];
		}

		/// <summary>
		/// Reads the file named by EV3_COURSE, else course.txt beside the program: one line a port,
		/// "port: v v v ...", with # starting a comment line.
		/// </summary>
		private static Dictionary<string, Primitive[]> Load()
		{
			string path = Environment.GetEnvironmentVariable("EV3_COURSE") ?? Path.Combine(AppContext.BaseDirectory, "course.txt");
			Dictionary<string, Primitive[]> course = new Dictionary<string, Primitive[]>();
			foreach (string line in File.ReadAllLines(path))
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
				{
					continue;
				}
				string[] parts = line.Split(':');
				course[parts[0].Trim()] = parts[1].Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Select(value => (Primitive)value).ToArray();
			}
			return course;
		}
	}

	public static class LCD
	{
		public static void Clear()
		{
			Motor.Print("LCD.Clear");
		}

		public static void Text(Primitive color, Primitive x, Primitive y, Primitive font, Primitive text)
		{
			Motor.Print("LCD.Text", color, x, y, font, text);
		}
	}
}
