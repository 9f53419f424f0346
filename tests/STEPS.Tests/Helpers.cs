using System;
using System.IO;
using System.Linq;
using System.Text;
using StepsHost;
using STEPS;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace STEPS.Tests
{
	// Little-endian bytes as the .stg and .ste readers take them; strings are a count of UTF-16
	// characters, then the characters.
	public class Bin
	{
		readonly MemoryStream m_Stream = new MemoryStream();
		readonly BinaryWriter m_Writer;

		public Bin(string strSignature, uint uiVersion)
		{
			m_Writer = new BinaryWriter(m_Stream, Encoding.Unicode);
			m_Writer.Write(Encoding.ASCII.GetBytes(strSignature));
			m_Writer.Write(uiVersion);
		}

		public Bin I(params int[] arrValues)
		{
			Array.ForEach(arrValues, m_Writer.Write);
			return this;
		}

		public Bin F(params float[] arrValues)
		{
			Array.ForEach(arrValues, m_Writer.Write);
			return this;
		}

		public Bin B(bool bValue)
		{
			m_Writer.Write(bValue);
			return this;
		}

		public Bin S(string strValue)
		{
			m_Writer.Write(strValue.Length);
			m_Writer.Write(strValue.ToCharArray());
			return this;
		}

		public Bin Raw(byte[] arrBytes)
		{
			m_Writer.Write(arrBytes);
			return this;
		}

		public byte[] Bytes()
		{
			m_Writer.Flush();
			return m_Stream.ToArray();
		}

		// A tracking event file: frames of 500 ms, then objects, groups and events as given, and
		// people types where the version has them.
		public static byte[] Ste(uint uiVersion, int iFrames, Action<Bin> objectsGroupsEvents, params (int, string, Color)[] arrTypes)
		{
			Bin b = new Bin("STE1", uiVersion).B(true).I(iFrames).I(Enumerable.Repeat(500, iFrames).ToArray());
			objectsGroupsEvents(b);
			if (uiVersion > 0x01000000)
			{
				b.I(arrTypes.Length);
				foreach ((int iId, string strName, Color c) in arrTypes)
				{
					b.I(iId).S(strName).F(c.r, c.g, c.b, c.a);
				}
			}
			return b.Bytes();
		}
	}

	// A session of the host with its own data folder holding the placeholder prefabs.
	public class Session : IDisposable
	{
		public readonly string Data = Directory.CreateTempSubdirectory("steps").FullName;
		readonly StringWriter m_Output = new StringWriter();
		public readonly Host Host;

		public Session()
		{
			string strRoot = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(strRoot, "STEPS.csproj")))
			{
				strRoot = Path.GetDirectoryName(strRoot);
			}
			Directory.CreateDirectory(Path.Combine(Data, "Resources", "People"));
			foreach (string strPrefab in Directory.GetFiles(Path.Combine(strRoot, "Assets", "Resources", "People")))
			{
				File.Copy(strPrefab, Path.Combine(Data, "Resources", "People", Path.GetFileName(strPrefab)));
			}
			Host = new Host(m_Output);
			Run("data " + Data);
		}

		// What the host printed for these commands.
		public string Run(params string[] arrLines)
		{
			int iStart = m_Output.GetStringBuilder().Length;
			Array.ForEach(arrLines, Host.Execute);
			return m_Output.ToString().Substring(iStart);
		}

		public string Write(string strName, byte[] arrBytes)
		{
			string strPath = Path.Combine(Data, strName);
			File.WriteAllBytes(strPath, arrBytes);
			return strPath;
		}

		// Window/New STEPS Project, Reset Scene, and the inspector of People Manager.
		public STEPS_Scene NewProject()
		{
			Run("menu Window/New STEPS Project", "click Reset Scene", "frames 1", "select People Manager");
			return GameObject.Find("People Manager").GetComponent<STEPS_Import>().m_Scene;
		}

		public void Dispose()
		{
			Directory.Delete(Data, true);
		}
	}
}
