using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using Xunit;

// Job: a unit made from its XML (Data/Define/SimpleUnit/<name>) as the battle and the menus make it: its part, skills
// and attributes at its level and star.
public class UnitTests
{
	static XmlDocument Data(string name)
	{
		var doc = new XmlDocument();
		doc.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "Data", "Define", "SimpleUnit", name + ".xml"));
		return doc;
	}

	static float Attr(XmlDocument doc, string path, string attr)
	{
		var e = doc.SelectSingleNode("/SimpleUnit/" + path) as XmlElement;
		return e != null && e.HasAttribute(attr) ? float.Parse(e.GetAttribute(attr), System.Globalization.CultureInfo.InvariantCulture) : 0f;
	}

	// base + (level - 1) * LevelUpAdd + star * StarUpAdd, each step cut to whole numbers as the game counts them
	static int Grown(XmlDocument doc, string block, string attr, int level, int star)
	{
		return (int)Attr(doc, block + "/BaseAttr", attr) + (int)((level - 1) * Attr(doc, block + "/LevelUpAdd", attr)) + (int)(star * Attr(doc, block + "/StarUpAdd", attr));
	}

	[Theory]
	[InlineData("Human_Ranger", 1, 5, 2, 0)]
	[InlineData("Human_Medic", 0, 3, 1, 2)]     // the player's unit: its tech's attack percent, grown by the level/star rule
	public void AUnitFromItsXmlHasItsLevelAndStarOnItsPartItsSkillsAndItsAttributes(string name, int playerId, int level, int star, int attackTech)
	{
		GameWorld.NewSave();
		for (int i = 0; i < attackTech; i++) VSWorldData.playerFleet.LevelUpTech(VSTechType.MiddleAttackAdd);
		var unit = UnitManager.CreateSimpleUnit(playerId, name, level, star, playerId == 0 ? 1 : 2);
		var doc = Data(name);
		var part = unit.GetComponent<Part>();
		Assert.Equal((level, star, level, PartType.MainFrame), (unit.level, part.star, part.level, part.partType));
		var skills = doc.SelectSingleNode("/SimpleUnit/Skills").ChildNodes.Cast<XmlNode>().Select(n => n.Name).ToArray();
		Assert.NotEmpty(skills);
		Assert.Equal(skills, unit.skillList.skills.Select(s => s.name));
		Assert.All(unit.skillList.skills, s => Assert.Equal((level, star), (s.level, s.star)));

		float gain = ((level - 1) * Attr(doc, "LevelUpCharGainPercent", "value") + star * Attr(doc, "StarUpCharGainPercent", "value")) / 100f;
		Assert.Equal(gain, part.charList.charGainPercentD100);
		Assert.Equal(Grown(doc, "MainFrame", "hp", level, star), unit.hp);
		int attack = Grown(doc, "Weapon", "attack", level, star);
		float percent = attackTech * VSTechDefine.Get(VSTechType.MiddleAttackAdd).value * (1f + gain);
		Assert.Equal(attack + (int)(attack * percent * 0.01f), unit.GetComponent<Weapon>().attackInfo.attack);
		Assert.Empty(GameWorld.Errors);
	}

	[Fact]
	public void TheFleetsBaseLevelUpRaisesItsPartsAndTheTurretsLevelAndItsHpByTheLevelUpAdd()
	{
		GameWorld.NewSave();
		GameWorld.Scene("VSFleet");
		var unitBase = VSGenericPlayerFleet.unitBase;
		int level = unitBase.GetComponent<Part>().level, hp = unitBase.hp;
		VSGenericPlayerFleet.BaseLevelUp();
		Assert.Equal(level + 1, unitBase.GetComponent<Part>().level);
		Assert.Equal(hp + (int)Attr(Data(unitBase.unitName), "MainFrame/LevelUpAdd", "hp"), unitBase.hp);
		Assert.All(VSGenericPlayerFleet.turrets, t => Assert.Equal(level + 1, t.GetComponent<Part>().level));
	}

	[Fact]
	public void AUnitFreedInBattleAndMadeAgainFromThePoolTakesItsNewPlayerLevelAndStar()
	{
		GameWorld.Battle(1);
		var unit = UnitManager.CreateSimpleUnit(1, "Human_Medic", 1, 0, 1);
		var doc = Data("Human_Medic");
		var part = unit.GetComponent<Part>();
		unit.Free();
		EngineLoop.RunFor(3.5f);   // the battle puts it back in the pool
		Assert.Same(unit, UnitManager.CreateSimpleUnit(0, "Human_Medic", 3, 2, 1));
		Assert.Equal((0, 3, 3, 2, Grown(doc, "MainFrame", "hp", 3, 2)), (unit.playerId, unit.level, part.level, part.star, unit.hp));
		unit.Free();
		EngineLoop.RunFor(3.5f);
		Assert.Same(unit, UnitManager.CreateSimpleUnitSummoned(0, "Human_Medic", 2, 1, 1, VS2BattleMain.instance.unitBase[0]));
		Assert.Equal((2, 1, Grown(doc, "MainFrame", "hp", 2, 1)), (unit.level, part.star, unit.hp));
	}
}
