/*
 * Types dialogue into the attached Text one character every 0.03 seconds, after wrapping it with
 * FormatLine. SetText starts the ShowText coroutine by name, which lets StopCoroutine("ShowText")
 * in SetText and EndOfLine stop it. EndOfLine then shows the whole formatted line stored earlier
 * through ShowLine.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class TextBox : MonoBehaviour
{
	Text textLine;
	bool isShowTextProgress = false;
	string _line;

	void Awake()
	{
		textLine = transform.GetComponent<Text >();
	}

	 private IEnumerator ShowText(object lineO)
	{
        ShowTextStarted();
		string line = (string)lineO;
        textLine.text = string.Empty;
		// For "_ar" and "_ir", the text is split at newlines and each line grows from its end:
		// "abc" shows "c", then "bc", then "abc". Finished lines are kept in oldStr, each followed
		// by a newline.
		if(LanguageManager.Instance.chosenLanguage=="_ar"|| LanguageManager.Instance.chosenLanguage=="_ir")
		{
			string[] words= line.Split (new string[]{ System.Environment.NewLine},System.StringSplitOptions.None);
			string oldStr = string.Empty;
			foreach (string word in words) 
			{
				for (int i = 1; i <= word.Length; i++)
				{
					textLine.text = oldStr+ word.Substring (word.Length-i, i) ;
					yield return new WaitForSeconds(0.03f);
				}
				oldStr = textLine.text;
				oldStr +=System.Environment.NewLine;
				textLine.text=oldStr;
				yield return new WaitForSeconds(0.03f);
			}
		}
		else
		{
			for (int i = 1; i <= line.Length; i++)
				{
					textLine.text = line.Substring(0, i);
					yield return new WaitForSeconds(0.03f);
				}
		}

        ShowTextEnded();
    }

    void ShowTextStarted()
    {
        isShowTextProgress = true;
    }

    void ShowTextEnded()
    {
        isShowTextProgress = false;
    }

    public void SetText (string strText)
    {
		StopCoroutine("ShowText");
        if (isActiveAndEnabled) 
		{
            StartCoroutine("ShowText",FormatLine(strText));
		}
        isShowTextProgress = false;
    }

	/// <summary>
	/// ShowLine must have stored a line first, since FormatLine reads its Length.
	/// </summary>
	public void EndOfLine()
	{
		StopCoroutine("ShowText");
		textLine.text = FormatLine (_line);
		isShowTextProgress = false;
	}

    public void Next()
    {
        textLine.text = string.Empty;
    }

	public void ShowLine(string tempLine)
	{		_line = tempLine;
	}

	/// <summary>
	/// Greedy wrap at 25 characters (30 for "_ar" and "_ir"), applied only to longer strings; each
	/// word keeps a trailing space and counts as its length plus one. With "the quick brown fox
	/// jumps over", the count is 20 after "fox"; 20 + 5 is not below 25, so "jumps " starts a new
	/// line. Longer words are never split.
	/// </summary>
	private string FormatLine(string strLine)
	{
		int numOfCarakters = 25;
		if(LanguageManager.Instance.chosenLanguage=="_ar" || LanguageManager.Instance.chosenLanguage=="_ir")
		{
			numOfCarakters = 30;
		}

		string resultString = string.Empty;
		if (strLine.Length > numOfCarakters)
		{
			string[] words = strLine.Split(' '); 
			int length = 0;
			for(int i=0;i<words.Length;i++)
			{
				string actWord = words[i]; 
				if (length + actWord.Length < numOfCarakters)
				{
					length += actWord.Length + 1;
					resultString += (i!=words.Length)? actWord+" " : actWord;
				}
				else
				{
					resultString += System.Environment.NewLine;
					length = actWord.Length + 1;
					resultString += (i!=words.Length)? actWord+" " : actWord;
				}
			}
		}
		else
		{
			resultString = strLine;
		}
		if(LanguageManager.Instance.chosenLanguage=="_ar" || LanguageManager.Instance.chosenLanguage=="_ir")
		{
			 SetTackaForArabian(ref resultString);
            resultString= ArabicSupport.ArabicFixer.Fix(resultString, false, false);
		}
		return  resultString;

	}

	/// <summary>
	/// Moves up to three leading '.' or '!' characters to the end as '.', so "!.abc" becomes
	/// "abc..". It runs before the ArabicSupport call.
	/// </summary>
	public void SetTackaForArabian(ref string resultStr)
	{
		if(resultStr.Length>0)
		{
			int countNotation =0;
			while((resultStr[0] == '.' || resultStr[0]=='!') && countNotation<3)
			{
				resultStr=resultStr.Remove(0,1);
				resultStr = resultStr+".";
				countNotation = countNotation+1;
			}
		}


	}
}
