/*
 * Fills one achievement panel's title, description, points, progress text and icon from an
 * achievement, the player's progress count and elapsed time. Fill does all the work. When
 * non-achieved entries are hidden, an unachieved entry gets a masked title, the secret sprite and
 * a faded panel.
 */
using CubedSnake.Objects;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CubedSnake.Controllers
{
	[RequireComponent(typeof(Image))]
	public class AchievementPanelControllerScript : MonoBehaviour
	{
		#region Variables
		[SerializeField]
		private Text titleText;
		[SerializeField]
		private Text descriptionText;
		[SerializeField]
		private Text pointsText;
		[SerializeField]
		private Text progressText;
		[SerializeField]
		private Image iconImage;
		[SerializeField]
		private Sprite genericAchievementSprite;
		[SerializeField]
		private Sprite secretAchievementSprite;
		[SerializeField]
		private TranslationObjectScript achievedTranslation;
		[SerializeField]
		private TranslationObjectScript achievedOfTranslation;
		[SerializeField]
		private TranslationObjectScript achievedSecondsTranslation;
		private Image image;
		#endregion
		#region Properties
		public Image Image
		{
			get
			{
				// Lazy lookup lets Fill reach the panel's Image even if it runs before Start.
				if (this.image == null)
					this.image = this.GetComponent<Image>();
				return this.image;
			}
		}
		#endregion
		#region Methods
		public void Fill(AchievementObjectScript achievement, uint progress, float time, bool hideNonAchieved)
		{
			// A null achievement leaves the panel as it was.
			if (achievement != null)
			{
				// For example, progress 3 with RequiredProgress 5 is not achieved, so it can be
				// hidden.
				bool achieved = progress >= achievement.RequiredProgress;
				bool hide = hideNonAchieved && !achieved;

				if (this.titleText != null)
					this.titleText.text = !hide ? achievement.Title : "????????";

				if (this.descriptionText != null)
					this.descriptionText.text = achievement.Description;

				if (this.pointsText != null)
					this.pointsText.text = $"{achievement.Points} P";

				// For a timed achievement, progress counts whole intervals of RequiredTime, and
				// the current partial time is added on. For example, progress 2, RequiredTime 10,
				// time 4.5 and RequiredProgress 5 give 24 of 50. A missing translation becomes an
				// empty string.
				if (this.progressText != null)
					this.progressText.text =
						!achieved ? !achievement.IsTimed ?
							$"{progress} {(this.achievedOfTranslation != null ? this.achievedOfTranslation.ToString() : string.Empty)} {achievement.RequiredProgress}" :
							$"{Mathf.FloorToInt(progress * achievement.RequiredTime + time)} {(this.achievedOfTranslation != null ? this.achievedOfTranslation.ToString() : string.Empty)} {Mathf.FloorToInt(achievement.RequiredProgress * achievement.RequiredTime)} {(this.achievedSecondsTranslation != null ? this.achievedSecondsTranslation.ToString() : string.Empty)}" :
							this.achievedTranslation != null ? this.achievedTranslation.ToString() : string.Empty;

				// Hidden entries show the secret sprite. Others show their own icon, or the
				// generic sprite if it has none.
				if (this.iconImage != null)
					this.iconImage.sprite = !hide ? achievement.Icon != null ? achievement.Icon : this.genericAchievementSprite : this.secretAchievementSprite;

				if (this.Image != null)
				{
					// Only hidden entries get a new colour, at quarter alpha. Visible entries keep
					// whatever colour the Image already has.
					if (hide)
						this.image.color = new Color(1f, 1f, 1f, 0.25f);
				}
			}
		}
		// Start is called before the first frame update
		private void Start()
		{
			this.image = this.GetComponent<Image>();
		}
		#endregion
	}
}
