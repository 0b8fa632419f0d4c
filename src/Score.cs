/*
 * Shows the static score on a TextMeshPro label, easing the displayed number toward it and playing
 * a sound each time the shown value changes.
 */
using UnityEngine;
using TMPro;

public class Score : MonoBehaviour
{
    public static int score;
    private float showScore;
    private TextMeshProUGUI textmesh;
    private AudioSource source;
    private float lerpRate = 4f;

	void Start()
	{
	    score = 0;
		textmesh = GetComponent<TextMeshProUGUI>();
		source = GetComponent<AudioSource>();
		
	}

	void Update()
	{
		showScore = Mathf.Lerp(showScore, score, lerpRate*Time.deltaTime);
		
		if (textmesh.text != Mathf.RoundToInt(showScore).ToString() && score > 0)
		{
			// The clip restarts only after playing past 0.025 s, which limits how often the text
			// and the sound refresh.
			if (!source.isPlaying || source.time > 0.025f)
			{
				textmesh.text = Mathf.RoundToInt(showScore).ToString();
				source.Play();
			}
		}
	}
}
