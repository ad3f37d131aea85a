/*
 * Declares the XML shape of level progress: a LevelPass root whose Level entries store id,
 * unlocked and passed as attributes.
 */
using System.Xml.Serialization;

[XmlRootAttribute("LevelPass")]
public class LevelPassData {
    public class Level {
        [XmlAttribute("id")]
        public int id;

        [XmlAttribute("unlocked")]
        public bool unlocked;

        [XmlAttribute("passed")]
        public bool passed;
    }

    public void Save()
    {
    }

}
