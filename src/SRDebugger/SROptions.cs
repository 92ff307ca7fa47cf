/*
 * Offers debug actions and settings through one shared static instance, as methods and a property.
 * Each member carries Category, Sort and DisplayName attributes that hold a group name, a sort
 * priority and a label. The PlayFab methods forward to PlayFabManager for sign-in, sign-out, cloud
 * upload, download and an info-only read. The Game Speed members set Unity's Time.timeScale to a
 * fixed value or through a property bounded by NumberRange. OnPropertyChanged raises
 * PropertyChanged for any listeners.
 */
using System;
using System.ComponentModel;
using UnityEngine;

public class SROptions
{
    /// <summary>
    /// Created once at type initialisation; Current returns this same object to every caller.
    /// </summary>
    private static readonly SROptions _current = new SROptions();

    public static SROptions Current
    {
        get { return _current; }
    }

    public event SROptionsPropertyChanged PropertyChanged;

    public void OnPropertyChanged(string propertyName)
    {
        // An event with no subscribers is null, and invoking it would throw, hence the check.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }

    [Category("PlayFab")]
    [Sort(0)]
    [DisplayName("PlayFab Sign In")]
    public void PlayFabSignIn()
    {
        Singleton<PlayFabManager>.Instance.LoginAndSyncWithPlayFab();
    }

    [Category("PlayFab")]
    [Sort(1)]
    [DisplayName("PlayFab Sign Out")]
    public void PlayFabSignOut()
    {
        Singleton<PlayFabManager>.Instance.LogOut();
    }

    [Category("PlayFab")]
    [Sort(2)]
    [DisplayName("Upload to cloud (automatic)")]
    public void WriteDataToCloudSaveAutomatic()
    {
        // The automatic and manual upload entries differ only in the bool passed to SaveToCloud.
        Singleton<PlayFabManager>.Instance.SaveToCloud(true);
    }

    [Category("PlayFab")]
    [Sort(3)]
    [DisplayName("Upload to cloud (manual)")]
    public void WriteDataToCloudSaveManual()
    {
        Singleton<PlayFabManager>.Instance.SaveToCloud(false);
    }

    [Category("PlayFab")]
    [Sort(4)]
    [DisplayName("Download from cloud")]
    public void LoadDataFromCloudSave()
    {
        Singleton<PlayFabManager>.Instance.LoadFromCloud();
    }

    [Category("PlayFab")]
    [Sort(5)]
    [DisplayName("Read info from cloud")]
    public void ReadInfoFromCloudSave()
    {
        Singleton<PlayFabManager>.Instance.LoadFromCloudInfoOnly();
    }

    [Category("Game Speed")]
    [Sort(0)]
    [DisplayName("0.01x")]
    public void GameSpeed1()
    {
        // Time.timeScale scales Unity's scaled time: at 0.01, one real second advances game time
        // by 0.01 s, and at 5, by 5 s.
        Time.timeScale = 0.01f;
    }

    [Category("Game Speed")]
    [Sort(1)]
    [DisplayName("0.05x")]
    public void GameSpeed2()
    {
        Time.timeScale = 0.05f;
    }

    [Category("Game Speed")]
    [Sort(2)]
    [DisplayName("0.10x")]
    public void GameSpeed3()
    {
        Time.timeScale = 0.1f;
    }

    [Category("Game Speed")]
    [Sort(3)]
    [DisplayName("0.25x")]
    public void GameSpeed4()
    {
        Time.timeScale = 0.25f;
    }

    [Category("Game Speed")]
    [Sort(4)]
    [DisplayName("0.5x")]
    public void GameSpeed5()
    {
        Time.timeScale = 0.5f;
    }

    [Category("Game Speed")]
    [Sort(5)]
    [DisplayName("1x")]
    public void GameSpeed6()
    {
        Time.timeScale = 1f;
    }

    [Category("Game Speed")]
    [Sort(6)]
    [DisplayName("5x")]
    public void GameSpeed7()
    {
        Time.timeScale = 5f;
    }

    [Category("Game Speed")]
    [Sort(7)]
    [DisplayName("10x")]
    public void GameSpeed8()
    {
        Time.timeScale = 10f;
    }

    [Category("Game Speed")]
    [Sort(8)]
    [DisplayName("25x")]
    public void GameSpeed9()
    {
        Time.timeScale = 25f;
    }

    [Category("Game Speed")]
    [Sort(9)]
    [DisplayName("50x")]
    public void GameSpeed10()
    {
        Time.timeScale = 50f;
    }

    /// <summary>
    /// Reads and writes Time.timeScale directly, so it shows whatever the last fixed-speed button
    /// set. The 0 to 50 range tops out at the fastest button, and 0 stops scaled time.
    /// </summary>
    [Category("Game Speed")]
    [Sort(10)]
    [NumberRange(0, 50)]
    public float GameSpeed
    {
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
    }

    /// <summary>
    /// Limited to properties, so NumberRange and Increment cannot go on methods, while Sort and
    /// DisplayName accept both.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    /// <summary>
    /// As a nested type, this DisplayNameAttribute is found before System.ComponentModel's, so
    /// [DisplayName] on the members above binds to it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }
}
