using System;
using System.Collections.Generic;
using UnityEngine;

// Runs tasks after a delay in game time; update() is called once per frame by its owner.
public class TaskCtr {
	protected List<float> times = new List<float>();
	protected List<Action> tasks = new List<Action>();

	public void add(float delay, Action task)
	{
		times.Add(Time.time + delay);
		tasks.Add(task);
	}

	public void update()
	{
		for (int i = 0; i < tasks.Count; i++) {
			if (Time.time >= times[i]) {
				Action task = tasks[i];
				times.RemoveAt(i);
				tasks.RemoveAt(i);
				i--;
				task();
			}
		}
	}
}
