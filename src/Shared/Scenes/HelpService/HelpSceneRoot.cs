/*
 * Hosts the help screen. It holds the FAQ content as a fixed data tree in code and hands it to the
 * carousel in Go. It also runs as a dialog: RunDialog is a coroutine that sets a running flag,
 * shows the root panel, waits frame by frame until OnClose clears the flag, then hides the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Shared.Scenes.HelpService;

namespace Shared.Scenes.HelpService
{
	public class HelpSceneRoot : SceneRoot
	{
		[SerializeField] private FAQCarousel _carousel;
		[SerializeField] private GameObject _helpRootPanel;

		/// <summary>
		/// Set by RunDialog and cleared by OnClose. The RunDialog loop checks it once per frame.
		/// </summary>
		private bool _dialogRunning;

		#region implementation

		/// <summary>
		/// Three sections holding four, five and six entries. FAQCarousel looks up sections and
		/// questions by their position in these lists. Each image string is a sprite name that
		/// QuestionPanel looks up in its sprite collection; a null or empty name hides the image.
		/// </summary>
		private readonly FAQAllData data = new FAQAllData {
			sections = new List<FAQSectionData> {
				new FAQSectionData {
					// The section name is the text shown on its row in the main panel.
					name = "Gameplay",
					faqs = new List<FAQData> {
						new FAQData {
							// The title is shown on the question's row and at the top of the
							// answer; content is the answer body.
							title = "Can I feed Waffle different types of food?",
							content = "No, Waffle may only eat one type of food.",
							image = "Cat_Orange"
						},
						new FAQData {
							title = "How many points is Hemmingway worth if the score is tied?",
							content = "If you tie for the most fed cats, Hemmingway is worth 3 points.",
							image = "cow"
						},
						new FAQData {
							title = "Are leftover Spray Bottles worth anything at the end of a game?",
							content = "No, you neither gain nor lose points for any Spray Bottles you do not use.",
							image = "Spray"
						},
						new FAQData {
							title = "How do I gain 2 points for discarding Lost Cat cards?",
							content = "This is done automatically when your score is calculated.",
							image = "Lost"
						}
					}
				},
				new FAQSectionData {
					name = "Jokes",
					faqs = new List<FAQData> {
						new FAQData {
							title = "Two cats",
							content = "Two cats called ‘1,2,3’ & ‘un,deux,trois’ had a swimming race across the channel. 1,2,3 cat won because un, deux, trois cat sank!",
							image = "Cat_Black"
						},
						new FAQData {
							title = "Where do cats go when they lose their tales?",
							content = "To the retail store!",
							image = "mouse"
						},
						new FAQData {
							title = "What happened after the cat ate a ball of wool?",
							content = "She had mittens.",
							image = "ball"
						},
						new FAQData {
							title = "How do you know if your Tom cat has eaten a duck?",
							content = "He has that down in the mouth look.",
							image = "duck"
						},
						new FAQData {
							title = "Why did the cat pour oil on the mouse?",
							content = "Because it squeaked.",
							image = "mouse"
						}
					}
				},
				new FAQSectionData {
					name = "Trivia",
					faqs = new List<FAQData> {
						new FAQData {
							title = "Left handed",
							content = "Female cats are usually right-handed (pawed) whilst mail cats are left-handed.",
							image = "sailor"
						},
						new FAQData {
							title = "Sleepy",
							content = "Cats spend 70% of their lives asleep, on average.",
							image = "super"
						},
						new FAQData {
							title = "Meow",
							content = "Cats only meow to humans. To each other, they spit, purr and hiss.",
							image = "suit"
						},
						new FAQData {
							title = "Feeding Time",
							content = "Cats have rough tongues so that they can lick a bone clean of meat.",
							image = "crown"
						},
						new FAQData {
							title = "Can I fit?",
							content = "Cats use the width of their whiskers to determine whether or not they can fit into a space.",
							image = "alien"
						},
						new FAQData {
							title = "Ankles",
							content = "Cats attack your ankles when they're bored.",
							image = "pirate"
						}
					}
				}
			}
		};

		/// <summary>
		/// Gives the data to the carousel, which sets up its three panels and starts on the section
		/// list.
		/// </summary>
		protected override void Go()
		{
			_carousel.Init(data);
		}

		#endregion

		#region Dialog implementation

		public void Show()
		{
			_helpRootPanel.SetActive(true);
		}

		public void Hide()
		{
			_helpRootPanel.SetActive(false);
		}

		public IEnumerator RunDialog()
		{
			// Because the flag is set here, an OnClose that came before the dialog started has no
			// effect; only a close while the dialog is running ends it.
			_dialogRunning = true;

			Show();

			while(_dialogRunning)
			{
				// Waits one frame at a time, so a caller that yields on RunDialog resumes only
				// after the panel is hidden.
				yield return null;
			}

			Hide();
		}
		#endregion

		#region UI

		public void OnClose()
		{
			// Only clears the flag. RunDialog hides the panel on its next frame check.
			_dialogRunning = false;
		}

		#endregion
	}
}
