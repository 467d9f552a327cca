/*
 * Holds a window's saved placement in an XML-serializable form; the integer fields become XML
 * attributes, while the points and rectangle become child elements.
 */
using System;
using System.Xml.Serialization;

namespace IxsaRen.ExchangeRateImport
{

	#region SERIALIZABLE STRUCTURE

	[Serializable()]
	public struct WindowPlacement
	{
		[XmlAttribute()]
		public int Length;

		[XmlAttribute()]
		public int Flags;

		[XmlAttribute()]
		public int ShowCommand;

		public System.Windows.Point MinPosition;

		public System.Windows.Point MaxPosition;

		public System.Windows.Rect NormalPosition;
	}

	#endregion
}
