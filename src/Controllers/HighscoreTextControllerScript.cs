/*
 * Writes one highscore entry's name, size, score and difficulty into whichever text fields are
 * assigned; a null entry leaves them all unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using CubedSnake.Data;
using CubedSnake.Objects;

namespace CubedSnake.Controllers
{
	public class HighscoreTextControllerScript : MonoBehaviour
	{
		[SerializeField]
		private Text nameText;

		[SerializeField]
		private Text sizeText;

		[SerializeField]
		private Text scoreText;

		[SerializeField]
		private Text difficultyText;

		[SerializeField]
		private TranslationObjectScript[] difficultyTranslations;

		// constructor
		public HighscoreTextControllerScript ()
		{
		}

        // Fill's the panel with data
		public void Fill (HighscoreData highscoreData)
		{
			if (highscoreData != null)
			{
				if (nameText != null)
				{
					nameText.text = highscoreData.name;
				}

				if (sizeText != null)
				{
					sizeText.text = highscoreData.size.ToString ();
				}

				if (scoreText != null)
				{
					scoreText.text = highscoreData.score.ToString ();
				}

				if (difficultyText != null && difficultyTranslations != null)
				{
					// The difficulty enum value is used as an array index, so difficulty 2 reads
					// difficultyTranslations[2]; a value at or past the array length leaves the
					// text as it was.
					int index = (int)highscoreData.difficulty;
					if (difficultyTranslations.Length > index)
					{
						TranslationObjectScript translation = difficultyTranslations[index];
						if (translation != null)
						{
							// The shown label is whatever the translation object's ToString
							// returns.
							difficultyText.text = translation.ToString ();
						}
					}
				}
			}
		}
	}
}
