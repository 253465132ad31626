using UnityEngine;

/// <summary>
/// Message ticker: shows one content at a time, queues up to 20 more, and shows a random ambient
/// message while idle.
/// </summary>
public class InfoBox : MonoBehaviour {
	
	public float minTimeBetweenAmbient = 5f;
	public float maxTimeBetweenAmbient = 15f;
	
	public InfoBoxContent defaultContent;
	public InfoBoxContent[] contents;
	public InfoBoxContent[] ambientMessages;
	
	private float currentTimeBetweenAmbient;
	private InfoBoxContent currentBox;
	private InfoBoxContent[] queue;
	// The value and time flag each queued message was triggered with, slot for slot.
	private int[] queueValues;
	private bool[] queueTimes;
	// The part of the next shown value that the box it replaces already paid on display.
	private int paidValue;
	private const int inQueueBeforeSpeedup = 1;
	
	private float duration;
	private float currentBoxTime;
	private GameObject parent;
	
	
	// Use this for initialization
	void Start () {
		GameManager.InfoBoxRef = this;
		// Fixed capacity; messages arriving when all 20 slots are full are dropped.
		queue = new InfoBoxContent[20];
		queueValues = new int[20];
		queueTimes = new bool[20];
		currentBox = defaultContent;
		currentTimeBetweenAmbient = Random.Range(minTimeBetweenAmbient, maxTimeBetweenAmbient);
		parent = gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		duration += Time.deltaTime;

		// Ambient messages only replace the default content, never a real message.
		if(currentBox == defaultContent && duration >= currentTimeBetweenAmbient)
		{
			int amIndex = Random.Range(0, ambientMessages.Length);
			DisplayNewCurrent(ambientMessages[amIndex]);

			currentTimeBetweenAmbient = Random.Range(minTimeBetweenAmbient, maxTimeBetweenAmbient);
		}
		else if(duration >= currentBoxTime)
		{
			if(queue[0] != null)
			{
				queue[0].AssignValues(queueValues[0], queueTimes[0]);
				DisplayNewCurrent(queue[0]);		// reset duration, setup layout, and change back/texts
				BumpQueue();					// make a new slot for some other incoming info

				
				// With more waiting behind the one just shown, it gets fastTime instead of
				// normalTime.
				if(queue[1] != null)
				{
					// make the next one go-go go-go power rangers
					currentBoxTime = currentBox.fastTime;
				}

			}
			else
			{
				DisplayNewCurrent(defaultContent);
				currentTimeBetweenAmbient = Random.Range(minTimeBetweenAmbient, maxTimeBetweenAmbient);
			}
		}
	}
	
	private void BumpQueue()
	{
		InfoBoxContent[] newQueue = new InfoBoxContent[queue.Length];
		// Shifts every slot down by one and frees the last, keeping queued items contiguous from
		// index 0.
		for(int i = 0; i < newQueue.Length - 1; i++)
		{
			newQueue[i] = queue[i+1];
			queueValues[i] = queueValues[i+1];
			queueTimes[i] = queueTimes[i+1];
		}
		
		newQueue[newQueue.Length - 1] = null;
		queue = newQueue;
	}
	
	public void Reset()
	{
		if(currentBox != defaultContent)
		{
			// Non-default boxes are spawned copies, so they are destroyed instead of hidden.
			NGUITools.Destroy(currentBox.gameObject);
			currentBox = defaultContent;
			defaultContent.gameObject.SetActive(true);
		}
		
		duration = 0f;
		currentBoxTime = 0f;
		currentTimeBetweenAmbient = Random.Range(minTimeBetweenAmbient, maxTimeBetweenAmbient);
		
		for(int i =0; i < queue.Length; i++)
		{
			queue[i] = null;
		}
	}
	
	public void UpdateValue(int valueToAdd)
	{
		currentBox.Value += valueToAdd;
	}
	
	public void TriggerMessage(string label, int value = 0, bool convertToTime = false)
	{

		// Becomes a prefab from contents; unknown labels return without showing anything.
		InfoBoxContent contentToShow = new InfoBoxContent();
		// get the content that we want to use, assign the value, and bam. easy as granma
		bool hadContentToShow = false;
		for(int i = 0; i < contents.Length; i++)
		{
			if(contents[i].label == label)
			{
				contentToShow = contents[i];
				hadContentToShow = true;
				break;
			}
		}

		if(!hadContentToShow) {
			return;
		}

		// This writes the value onto the shared prefab, which DisplayNewCurrent then copies; a
		// queued message keeps its own value and flag in queueValues and queueTimes.
		contentToShow.AssignValues(value, convertToTime);
		
		// do comparisons aginst label and overwrite if necessary
		if(currentBox == defaultContent || currentBox.isAmbient)
		{
			DisplayNewCurrent(contentToShow);
			return;
		}
		else if(currentBox.label == contentToShow.label)
		{
			// label is the same as currentReport
			if(currentBox.refreshable)
			{
				duration = 0f;		// refresh the time
				// Refreshable boxes stay up and add the new value, e.g. +$5 then +$3 shows +$8; a
				// box that pays on display pays the added value.
				currentBox.Value += contentToShow.Value;
				if(currentBox.gainMoneyOnReport) GameManager.GainMoney(contentToShow.Value, false);
				return;
			}
			else if(currentBox.overwriteImmediateOnSame)
			{
				// Carries the running total into the replacement so no amount is lost; an amount
				// already paid on display is not paid again.
				if(currentBox.gainMoneyOnReport) paidValue = currentBox.Value;
				contentToShow.Value += currentBox.Value;
				DisplayNewCurrent(contentToShow);
				return;
			}
		}
		
		// Let's check if this one overwrites currentBox
		if(contentToShow.overwriteImmediateLabels != null)
		{
			foreach(string s in contentToShow.overwriteImmediateLabels)
			{
				if(currentBox.label == s)
				{
					if(currentBox.gainMoneyOnReport) paidValue = currentBox.Value;
					contentToShow.Value += currentBox.Value;
					DisplayNewCurrent(contentToShow);
					return;
				}
			}
		}
		
		// if all else passes, we don't overwrite, and we add this to the queue
		if(!contentToShow.doNotQueue)
		{
			// push to first if it's waiting
			if(queue[0] == null)
			{
				queue[0] = contentToShow;
				queueValues[0] = value;
				queueTimes[0] = convertToTime;
				
				// The first queued message shortens the current one to overwriteTime if it allows
				// being overwritten.
				if(currentBox.overwriteable)
				{
					currentBoxTime = currentBox.overwriteTime;
				}
			}
			else
			{
				int availableIndex = -1;
				for(int i = 0; i < queue.Length; i++)
				{
					if(queue[i] == null)
					{
						availableIndex = i;
						break;
					}
				}
				
				if(availableIndex == -1)
				{
					return;
				}
				else
				{
					queue[availableIndex] = contentToShow;
					queueValues[availableIndex] = value;
					queueTimes[availableIndex] = convertToTime;
					
					// Two or more waiting messages hurry the current box to fastTime.
					if(availableIndex >= 1)
					{
						currentBoxTime = currentBox.fastTime;
					}
				}
			}
		}
	}
	
	private void DisplayNewCurrent(InfoBoxContent newCurrent)
	{
		if(currentBox == defaultContent)
		{
			defaultContent.gameObject.SetActive(false);
		}
		else
		{
			// The previous spawned copy is destroyed before the new current takes its place.
			NGUITools.Destroy(currentBox.gameObject);
		}
		
		currentBox = newCurrent;
		
		currentBoxTime = currentBox.normalTime;
		duration = 0f;
		
		// sound effects
		if(currentBox.sfx != string.Empty)
		{
			GameManager.PlaySound(currentBox.sfx, null, true, 1f);
		}
		
		// turn off or add a new one
		if(currentBox == defaultContent)	// yeal, it's confusing
		{
			defaultContent.gameObject.SetActive(true);
		}
		else
		{
			// Shows a new instance of the given content and copies its value and time flag onto
			// it.
			currentBox = NGUITools.AddChild(parent, newCurrent.gameObject).GetComponent<InfoBoxContent>();
			currentBox.AssignValues(newCurrent.IntValue, newCurrent.IsTime);
			
			// gain money if applicable
			if(currentBox.gainMoneyOnReport)
			{
				// Money is granted on display; of a merged total, only the part the replaced box
				// did not already pay.
				GameManager.GainMoney(currentBox.IntValue - paidValue, false);
			}
			paidValue = 0;
		}
	}
}
