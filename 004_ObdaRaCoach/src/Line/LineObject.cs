/*
 * Abstract base for drawable line objects, each owning one LineProps, with Clone left to
 * subclasses.
 */
using System;
using ObdaRa.Coach.Drawing;

namespace ObdaRa.Coach.Line
{
	public abstract class LineObject: ICloneable
	{
		private LineProps props = new LineProps();

		public LineObject( ) {
			SetDefaultProps( );
		}

		abstract public object Clone();
		
		public void SetDefaultProps() {
		}
		
		public void InheritPropsFrom( LineObject lineObj )
		{
			this.Props = lineObj.Props;
		}
		
		public LineProps Props {
			get {
				return this.props;
			}
			// Copies values into the existing LineProps; the field itself is never replaced.
			set {
				this.props.CopyValuesFrom( value );
			}
		}
	}
}
