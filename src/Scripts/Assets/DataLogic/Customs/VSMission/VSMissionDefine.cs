/// <summary>
/// Loads the mission definitions from a data asset into a shared static field and rewrites every
/// mission's level and stars for the current difficulty. Hard mode forces level 30 and each
/// mission's starHard value. Normal mode restores the per-mission backup values. Init must run
/// before SetDiffcult, which uses missionData without a null check.
/// </summary>
public class VSMissionDefine
{
	public static VSMissionData missionData = null;

	public static void Init()
	{
		string path = "Data/Define/MissionDefine";
		// The second argument is passed through to the loader unchanged; Check runs only when an
		// object came back.
		missionData = DataUtils.LoadDataFromAsset<VSMissionData>(path, true);
		if (missionData != null)
		{
			missionData.Check();
		}
	}

	public static void SetDiffcult()
	{
		bool isHard = VSConfig.IsHard();
		if (isHard)
		{
			missionData.missions.ForEach(x => {
				x.level = 30;
				x.baseInfo.level = 30;
				// Only the first three unit slots are written, and null slots are skipped, so
				// units must hold at least three entries.
				if (x.units[0] != null)
				{
					x.units[0].level = 30;
				}
				if (x.units[1] != null)
				{
					x.units[1].level = 30;
				}
				if (x.units[2] != null)
				{
					x.units[2].level = 30;
				}
				x.star = x.starHard;
				x.baseInfo.star = x.starHard;
				if (x.units[0] != null)
				{
					x.units[0].star = x.starHard;
				}
				if (x.units[1] != null)
				{
					x.units[1].star = x.starHard;
				}
				if (x.units[2] != null)
				{
					x.units[2].star = x.starHard;
				}
			});
			// The mission at index 3 gets a different third quest in hard mode; the normal branch
			// sets it back to WinInTime.
			missionData.missions[3].quest.quest3 = QuestType.EnemyBossKill;
		}
		else
		{
			missionData.missions.ForEach(x => {
				// The mission with id 0 keeps its values when switching back to normal; the hard
				// branch has no such skip.
				if (x.id == 0) return;
				// Level and star come back from the mission's backup fields, not from constants.
				x.level = x._levelBackup;
				x.baseInfo.level = x._levelBackup;
				if (x.units[0] != null)
				{
					x.units[0].level = x._levelBackup;
				}
				if (x.units[1] != null)
				{
					x.units[1].level = x._levelBackup;
				}
				if (x.units[2] != null)
				{
					x.units[2].level = x._levelBackup;
				}
				x.star = x._starBackup;
				x.baseInfo.star = x._starBackup;
				if (x.units[0] != null)
				{
					x.units[0].star = x._starBackup;
				}
				if (x.units[1] != null)
				{
					x.units[1].star = x._starBackup;
				}
				if (x.units[2] != null)
				{
					x.units[2].star = x._starBackup;
				}
			});
			missionData.missions[3].quest.quest3 = QuestType.WinInTime;
		}
	}
}
