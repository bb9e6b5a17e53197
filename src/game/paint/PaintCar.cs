using data;
using game;

namespace game.paint
{
	/// <summary>
	/// What AppData.DrawCar needs to draw one car: the car data, the direction (sprite frame), the
	/// paint (color, grade, damaged), the tire type, and the animation of the moment: tire rotation
	/// and shake (0 or 1), jump height, lamps, kers and down force.
	/// </summary>
	public class PaintCar
	{
		public Car Car;
		public CarData Data;
		public int Dir;
		public int Color;
		public int Grade;
		public bool Damaged;
		public int Tire;
		public int TireRotation;
		public int Shake;
		public int Jump;
		public bool Lamp;
		public bool BrakeLamp;
		public int Kers;
		public float OldVX;
		public float OldVY;
		public int DownForce;
		public int DownForceFrame;

		/// <summary>An owned car, painted as it is.</summary>
		public PaintCar(Car car, int dir, int tireRotation, int shake, int jump)
			: this(car.GetData(), dir, car.color_, car.grade_, car.state_ == Car.STATE_BROKEN, car.GetTire(), tireRotation, shake, jump)
		{
			this.Car = car;
		}

		/// <summary>A kit, painted with its color and grade.</summary>
		public PaintCar(CarKit kit, int dir, int tire, int tireRotation, int shake, int jump)
			: this(kit.GetData(), dir, kit.color_, kit.grade_, false, tire, tireRotation, shake, jump)
		{
		}

		/// <summary>Car data with a given paint; color -1 is the first color, grade -1 the base grade.</summary>
		public PaintCar(CarData data, int dir, int color, int grade, bool damaged, int tire, int tireRotation, int shake, int jump)
		{
			this.Car = null;
			this.Data = data;
			this.Dir = dir;
			this.Color = color < 0 ? 0 : color;
			this.Grade = grade < 0 ? 0 : grade;
			this.Damaged = damaged;
			this.Tire = tire;
			this.TireRotation = tireRotation % 2;
			this.Shake = shake % 2;
			this.Jump = jump;
		}

		/// <summary>Animates a car standing in a menu from the loop counter: its tires turn and it shakes.</summary>
		public PaintCar SetLoop(int loop)
		{
			this.TireRotation = (loop / 2) % 2;
			this.Shake = (loop / 4) % 2;
			return this;
		}

		public PaintCar SetColor(int color)
		{
			this.Color = color < 0 ? 0 : color;
			return this;
		}
	}
}
