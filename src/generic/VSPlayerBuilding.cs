using System;
using System.Collections.Generic;
using System.Xml;

using UnityEngine;

class VSUnitBuildInfo
{
	public VSPlayerUnitInfo unitInfo;
	public float curTimer;
	public float estimatedCompleteTime = 0.0f;
	public float duration;
	public int buildPoint;
	public int way;

	public VSUnitBuildInfo(VSPlayerUnitInfo unitInfo, float duration, int point, int way)
	{
		this.unitInfo = unitInfo;
		this.duration = duration;
		this.buildPoint = point;
		this.way = way;
		this.curTimer = duration;
	}
	// point = player / enemy build point
	// return true if building complete this frame
	public bool UpdateBuild(int point)
	{
		if (point >= buildPoint)
		{
			curTimer -= Time.deltaTime;

			int leftPoint = point - buildPoint;

			if (leftPoint > 0)
			{
				curTimer -= ((float)leftPoint/(float)buildPoint) * Time.deltaTime;

				estimatedCompleteTime = curTimer * buildPoint / (buildPoint + leftPoint);
			}
			else
			{
				estimatedCompleteTime = curTimer;
			}

			if (curTimer < 0)
			{
				curTimer += duration;
				return true;
			}
		}

		return false;
	}

	public float EstimatedCompleteTime(int point)
	{
		if (point >= buildPoint)
		{
			int leftPoint = point - buildPoint;
			
			if (leftPoint > 0)
			{
				return curTimer * buildPoint / (buildPoint + leftPoint);
			}
			else
			{
				return curTimer;
			}
		}
		return 9999;
	}
}

class VSPlayerBuilding
{
	public int totalPoint = 3;
	public int leftPoint;

	public List<VSUnitBuildInfo>[] unitBuildInfos = new List<VSUnitBuildInfo>[5];
	public List<VSPlayerUnitInfo> unitInfos = new List<VSPlayerUnitInfo>();

	public List<float> unitBuildDuration = new List<float>();
	public List<int> unitBuildPoint = new List<int>();

	public int[] points = new int[5];
	public int[] curBuild = new int[5];

	CreateUnitDelegate createUnitFunc;

	public VSPlayerBuilding()
	{
		for (int i = 0; i < 5; i++)
		{
			unitBuildInfos[i] = new List<VSUnitBuildInfo>();
		}
	}

	public void AddUnit(VSPlayerUnitInfo unitInfo, float aiScale= 1.0f)
	{
		if (unitInfo == null)
		{
			return;
		}

		unitInfos.Add(unitInfo);

		var doc = SimpleUnitDefine.GetUnitDoc(unitInfo.name);
		float duration;
		int buildPoint;

		if (doc != null)
		{
			XmlElement root = doc.SelectSingleNode("/SimpleUnit/Info") as XmlElement;
			duration = VSUtils.ReadAttrFloat(root, "buildTime", 5.0f);
			buildPoint = VSUnitConfigDefine.Get(unitInfo.name).buildPoint;
		}
		else
		{
			duration = 5.0f;
			buildPoint = 1;
			Debug.LogError("Create UnitCreateInfo fail [" + unitInfo.name + "]");
		}
		
		unitBuildDuration.Add(duration);
		unitBuildPoint.Add(buildPoint);

		for (int i = 0; i < 5; i++)
		{
			points[i] = 0;
			curBuild[i] = -1;

			var bund = new VSUnitBuildInfo(unitInfo, duration, buildPoint, i);
			unitBuildInfos[i].Add(bund);
		}
	}

	// supply point enough but maybe not enough to this way
	public bool CanBuild(int way, int unitIdx)
	{
		if (curBuild[way] >= 0)
		{
			if (points[way] + leftPoint >= unitBuildPoint[unitIdx])
			{
				return true;
			}
		}
		else
		{
			if (leftPoint >= unitBuildPoint[unitIdx])
			{
				return true;
			}
		}
		return false;
	}

	public bool CanBuildCancel(int way)
	{
		return (curBuild[way] >= 0);
	}

	public bool BuildCancel(int way)
	{
		if( CanBuildCancel(way) )
		{
			curBuild[way] = -1;
			leftPoint += points[way];
			points[way] = 0;
			return true;
		}
		return false;
	}

	public bool CanOtherBuildCancel(int way)
	{
		for (int i = 0; i < 5; i++)
		{
			if (way != i && curBuild[i] >= 0)
			{
				return true;
			}
		}
		return false;
	}

	public bool OtherBuildCancel(int way)
	{
		if (CanOtherBuildCancel(way))
		{
			for (int i = 0; i < 5; i++)
			{
				if (way != i  && curBuild[i] >= 0)
				{
					curBuild[i] = -1;
					leftPoint += points[i];
					points[i] = 0;
				}
			}
			return true;
		}
		return false;
	}

	// cancel all build
	public void AllBuildCancel()
	{
		for (int i = 0; i < 5; i++)
		{
			if (curBuild[i] >= 0)
			{
				curBuild[i] = -1;
				leftPoint += points[i];
				points[i] = 0;
			}
		}
	}

	public bool BuildUnit( int way, int unitIdx)
	{
		if (!CanBuild(way, unitIdx))
		{
			return false;
		}

		if (curBuild[way] >= 0)
		{
			leftPoint += points[way];
			points[way] = 0;

			curBuild[way] = unitIdx;

			leftPoint -= unitBuildPoint[unitIdx];
			points[way] = unitBuildPoint[unitIdx];
		}
		else
		{
			curBuild[way] = unitIdx;

			leftPoint -= unitBuildPoint[unitIdx];
			points[way] = unitBuildPoint[unitIdx];
		}

		return true;
	}

	public void BuildUnitWithAutoCancel(int way, int unitIdx)
	{
		if (curBuild[way] >= 0)
		{
			if (points[way] + leftPoint < unitBuildPoint[unitIdx])
			{
				_AutoCancel(unitBuildPoint[unitIdx] - points[way] - leftPoint, way);
			}
		}
		else
		{
			if (leftPoint < unitBuildPoint[unitIdx])
			{
				_AutoCancel(unitBuildPoint[unitIdx] - leftPoint, way);
			}
		}

		BuildUnit(way, unitIdx);
	}

	public bool CanPointInc(int way)
	{
		return (curBuild[way] >= 0 && leftPoint > 0);
	}
	public void PointInc(int way)
	{
		if (CanPointInc(way))
		{
			leftPoint--;
			points[way]++;
		}
	}

	public bool CanPointDec(int way)
	{
		return (curBuild[way] >= 0 && points[way] > unitBuildPoint[curBuild[way]]);
	}
	public void PointDec(int way)
	{
		if(CanPointDec(way))
		{
			leftPoint++;
			points[way]--;
		}
	}

	bool _AutoCancel(int pointNeed, int excludeWay)
	{
		List<VSUnitBuildInfo> l = new List<VSUnitBuildInfo>();
		for( int way = 0; way < 5; way++)
		{
			if( way!=excludeWay && curBuild[way] >= 0 )
			{
				l.Add(unitBuildInfos[way][curBuild[way]]);
			}
		}
		l.Sort(
			(VSUnitBuildInfo a, VSUnitBuildInfo b) =>
			{
				if (points[a.way] > points[b.way])
				{
					return 1;
				}
				else if (points[a.way] < points[b.way])
				{
					return -1;
				}
				else
				{
					return (a.estimatedCompleteTime > b.estimatedCompleteTime) ? 1 : -1;
				}
			});

		int pointRequireLeft = pointNeed;

		int i;
		for (i = 0; pointRequireLeft > 0 && i < l.Count; i++)
		{
			pointRequireLeft -= points[ l[i].way];
		}

		if (pointRequireLeft > 0)
		{
			return false;
		}

		for (int j = 0; j < i; j++)
		{
			BuildCancel(l[j].way);
		}

		return true;
	}

	public VSUnitBuildInfo GetCurBuilding(int way)
	{
		if (curBuild[way] >= 0)
		{
			return unitBuildInfos[way][curBuild[way]];
		}
		return null;
	}

	public bool IsInBuilding(int way)
	{
		return (curBuild[way] >= 0);
	}

	public void Init(CreateUnitDelegate createUnitFunc, int point)
	{
		this.createUnitFunc = createUnitFunc;
		this.totalPoint = point;
		this.leftPoint = totalPoint;
	}

	public void Update()
	{
		for (int way = 0; way < 5; way++)
		{
			if (curBuild[way] >= 0)
			{
				if (unitBuildInfos[way][curBuild[way]].UpdateBuild(points[way]))
				{
					createUnitFunc(unitBuildInfos[way][curBuild[way]].unitInfo, way);
				}
			}
		}
	}
}
