/*
 * A NumericUpDown that forces its value to a whole number whenever the value changes or the
 * control is validated. oldValue holds the value from entering the control and from each accepted
 * change. isUpdating keeps the handler's own assignments from starting another round.
 */
using System;
using System.Windows.Forms;

namespace ObdaRa.Coach.Controls
{
	/// <summary>
	/// NumericUpDown control with an input value handler.
	/// </summary>
	public class NumericUpDownWithInputHandler : NumericUpDown
	{
		private decimal oldValue;
		private bool isUpdating;

		/// <summary>
		/// Constructor.
		/// </summary>
		public NumericUpDownWithInputHandler()
		{
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter (e);
			try { oldValue = this.Value; }
			catch { oldValue = this.Minimum; }
		}

		protected override void OnValueChanged(EventArgs e)
		{
			base.OnValueChanged(e);
			CheckValueChanged();
		}

		protected override void OnValidated(EventArgs e)
		{
			base.OnValidated (e);
			CheckValueChanged();
		}

		private void BeginUpdate()
		{
			isUpdating = true;
		}

		private void EndUpdate()
		{
			isUpdating = false;
		}

		/// <summary>
		/// Example: entering 3.7 gives 3, which becomes oldValue. If the handler throws, the last
		/// accepted value is put back.
		/// </summary>
		private void CheckValueChanged()
		{
			// If the changing originated in HandleValueChanged, then we don't have
			// to go into the following block.
			if (isUpdating)
				return;

			BeginUpdate();
			try
			{
				if (Value != oldValue)
				{
					HandleValueChanged();
					oldValue = Value;
				}
			}
			catch
			{
				Value = oldValue;
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>
		/// Handles the changing of the control value. Sets the value to a valid integer
		/// </summary>
		protected virtual void HandleValueChanged()
		{
			// decimal.ToInt32 truncates toward zero and throws outside the Int32 range, in which
			// case Minimum is used.
			try
			{
				Value = decimal.ToInt32(Value);
			}
			catch (Exception)
			{
				Value = this.Minimum;
			}
		}
	}
}
