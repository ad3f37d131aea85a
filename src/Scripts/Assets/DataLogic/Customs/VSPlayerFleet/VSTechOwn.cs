/*
 * Records an owned technology's type and level, both read and written by XmlSerializer as XML
 * attributes.
 */
using System.Xml.Serialization;

public class VSTechOwn
{
	[XmlAttribute]
	public VSTechType type;

	[XmlAttribute]
	public int level;
}
