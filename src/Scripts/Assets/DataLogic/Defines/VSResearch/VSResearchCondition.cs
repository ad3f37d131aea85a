/*
 * Holds one research condition that XmlSerializer maps to an element named Item, with every field
 * stored as an attribute of it.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType("Item")]
public class VSResearchCondition
{
	[XmlAttribute]
	public string name;

	[XmlAttribute]
	public GenericType genericType;

	[XmlAttribute]
	public int count;

	[XmlAttribute]
	public int cost;

	[XmlAttribute]
	public float prob;
}
