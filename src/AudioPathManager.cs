/*
 * Builds resource paths for audio clips by putting one of four folder prefixes in front of a file
 * name and, by default, dropping the name's last extension. The overloads that take an array first
 * pick one name at random with UnityEngine.Random, so repeated calls can return different clips.
 * One lazily created instance serves every caller. The folder fields are static and read on each
 * call, so reassigning one changes every later result.
 */
using UnityEngine;

public class AudioPathManager {

	private static AudioPathManager m_instance;

	public static AudioPathManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new AudioPathManager();
			}

			return m_instance;
		}
	}

	public static string VOICE_OVER_PATH = "Music/Vo/";
	public static string SOUND_PATH = "Music/Sounds/";
	public static string UI_SOUND_PATH = "Music/Sounds/UI/";
	public static string BG_MUSIC_PATH = "Music/Sounds/BG MUSIC/";

	/// <summary>
	/// Splits on every dot and rejoins all pieces except the last, so only the final extension is
	/// removed. For example, "Good job.mp3" gives "Good job", "a.b.mp3" gives "a.b", and a name
	/// with no dot comes back unchanged.
	/// </summary>
	private string CutoffFileExtention(string filename)
	{
		char[] delimiterChars = {'.'};
        string[] words = filename.Split (delimiterChars);

		string noextention = string.Empty;
        if (words.Length >= 2)
        {
        	for (int i = 0; i < words.Length - 2; i++) {
        		noextention += words[i] + ".";
        	}
            noextention += words[words.Length-2];
        }
        else
        {
            noextention = filename;   
        }

		return noextention;
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so the index runs from 0 to Length-1;
	/// the array needs at least one name.
	/// </summary>
	private string GetRandomFileName(string[] filenames)
	{
		int randowIdx = Random.Range (0, filenames.Length);
		return filenames [randowIdx];
	}

	/// <summary>
	/// With the default, GetSoundPath("Robot.mp3") gives "Music/Sounds/Robot"; passing false keeps
	/// the name as given and gives "Music/Sounds/Robot.mp3".
	/// </summary>
	private string GetMucisPath(string filename, string dir, bool ignoreExtention = true)
	{
		if (ignoreExtention) {
			return dir + CutoffFileExtention (filename);
		} else {
			return dir + filename;
		}
	}

	public string GetVoiceOverPath(string filename, bool ignoreExtention = true)
	{
		return GetMucisPath (filename, VOICE_OVER_PATH, ignoreExtention);
	}

	public string GetVoiceOverPath(string[] filenames, bool ignoreExtention = true)
	{
		return GetMucisPath (GetRandomFileName (filenames), VOICE_OVER_PATH, ignoreExtention);
	}

	public string GetSoundPath(string filename, bool ignoreExtention = true)
	{
		return GetMucisPath (filename, SOUND_PATH, ignoreExtention);
	}

	public string GetUISoundPath(string filename, bool ignoreExtention = true)
	{
		return GetMucisPath (filename, UI_SOUND_PATH, ignoreExtention);
	}

	public string GetSoundPath(string[] filenames, bool ignoreExtention = true)
	{
		return GetMucisPath (GetRandomFileName (filenames), SOUND_PATH, ignoreExtention);
	}

	public string GetBGMusicPath(string filename, bool ignoreExtention = true)
	{
		return GetMucisPath (filename, BG_MUSIC_PATH, ignoreExtention);
	}

	public string GetBGMusicPath(string[] filenames, bool ignoreExtention = true)
	{
		return GetMucisPath (GetRandomFileName (filenames), BG_MUSIC_PATH, ignoreExtention);
	}
}
