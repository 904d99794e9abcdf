/*
 * Keeps a list of named integer counters and persists them to PlayerPrefs, using each counter's
 * name as the key. addData appends a zeroed counter and returns its list index, which every other
 * method takes; indexes stay valid because nothing removes entries. restoreData loads stored
 * values, defaulting missing keys to 0, while resetData zeroes every counter and writes it back.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementDataBase
{
	public class Data
	{
		public string m_name;
		public int m_count;
	}
		
	protected static AchievementDataBase m_Instance;

	private List<Data> m_dataList = new List<Data>();

	public void saveData()
	{
		foreach(Data d in m_dataList)
		{
			PlayerPrefs.SetInt(d.m_name, d.m_count);
		}
	}

	public void restoreData()
	{
		foreach(Data d in m_dataList)
		{
			d.m_count = PlayerPrefs.GetInt(d.m_name, 0);
		}
	}

	public void resetData()
	{
		foreach(Data d in m_dataList)
		{
			d.m_count = 0;
			PlayerPrefs.SetInt(d.m_name, d.m_count);
		}
	}

	public int addData(string name)
	{
		Data data = new Data();
		data.m_name = name;
		data.m_count = 0;	
		m_dataList.Add(data);
		return m_dataList.Count-1;
	}

	public void incrementCountInData(int index, int increment = 1)
	{
		m_dataList[index].m_count += increment;
	}

	public int getCountFromData(int index)
	{
		return m_dataList[index].m_count;
	}

	public void saveData(int index)
	{
		PlayerPrefs.SetInt(m_dataList[index].m_name, m_dataList[index].m_count);
	}

	public void setData(int index, int count)
	{
		m_dataList[index].m_count = count;
	}

	public int getData(int index)
	{
		return m_dataList[index].m_count;
	}
}
