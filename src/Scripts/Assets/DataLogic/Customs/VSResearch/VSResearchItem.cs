/*
 * Research entry saved as an Item element with name, completion and blueprint count attributes.
 */
using System.Xml.Serialization;

[XmlType("Item")]
public class VSResearchItem
{
	[XmlAttribute]
	public string name;

	[XmlAttribute]
	public bool isComplete;

	[XmlAttribute]
	public int blueprintCount;
}
