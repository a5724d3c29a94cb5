/*
 * Serializable data model for an interactive timetable and the queries the editor panels run on
 * it. A CInteractiveSchedule holds lesson time slots, groups, filter names and department names.
 * Each CGroup carries its own CSchelude with twelve lesson lists, one per weekday Monday to
 * Saturday, plus a second set suffixed Uneven. GetGroups and GetDepartmentsList select groups by
 * exact string matches, with "-" as a wildcard in GetGroups. GetIsEvenWeek derives week parity
 * from the current culture's calendar and can invert it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Globalization;

[Serializable]
public class CFilter
{
    public string m_sName;

    public CFilter()
    {
    }

    public CFilter(string name)
    {
        m_sName = name;
    }

}

[Serializable]
public class CGroup
{
    /// <summary>
    /// Values below 1 make ToString and GetName drop the course and return the bare name.
    /// </summary>
    public int m_iCourse;
    public string m_sName;
    public string m_sCabinet;
    public string m_sTeacher;
    /// <summary>
    /// Holds filter names, matched by exact string against CFilter.m_sName; GetGroups and
    /// GetDepartmentsList call Contains on it, so it must be non-null when they run.
    /// </summary>
    public List<string> m_listFilters;
    /// <summary>
    /// An empty string means no department: the class panels store string.Empty for their
    /// placeholder option, and GetDepartmentsList skips null or empty values.
    /// </summary>
    public string m_sDepartment;
    public CSchelude m_Schelude;

    public CGroup()
    {

    }

    /// <summary>
    /// For example, course 2 with name "A" gives "2 A", and course 0 with name "A" gives "A".
    /// </summary>
    public override string ToString()
    {
        if (m_iCourse < 1)
        {
            return m_sName;
        }
        return m_iCourse.ToString() + " " + m_sName;
    }

    /// <summary>
    /// Non-high-school names put the course first with a space ("2 A"); high-school names append
    /// the course with no space ("A2").
    /// </summary>
    public string GetName(bool isHighSchool)
    {
        if (m_iCourse < 1)
        {
            return m_sName;
        }
        if (!isHighSchool)
        {
            return m_iCourse.ToString() + " " + m_sName;
        }
        else
        {
            return m_sName + m_iCourse.ToString();
        }
    }
}

[Serializable]
public class CInteractiveSchedule
{
    public enum Type
    {
        School,
        HighSchool
    }

    public string m_sDescr;
    public Type m_Type;
    public List<CLessonTime> m_listLessonTimes;
    public List<CGroup> m_listGroups;
    public List<CFilter> m_listFilters;
    public List<string> m_listDepartments;
    /// <summary>
    /// When true, GetIsEvenWeek() returns the opposite of the calendar parity.
    /// </summary>
    public bool m_weekOffset;

    
    public CInteractiveSchedule()
    {

    }

    /// <summary>
    /// Projects filter names in list order and keeps duplicates.
    /// </summary>
    public List<string> GetFiltersList()
    {
        List<string> result = new List<string>();
        foreach(var filter in m_listFilters)
        {
            result.Add(filter.m_sName);
        }
        return result;
    }

    /// <summary>
    /// Returns the stored list itself, not a copy, so changes the caller makes alter the schedule.
    /// </summary>
    public List<string> GetDepartmentsList()
    {
        return m_listDepartments;
    }

    /// <summary>
    /// Collects the departments of groups tagged with the given filter's name, then removes
    /// duplicates with Distinct.
    /// </summary>
    public List<string> GetDepartmentsList(CFilter filter)
    {
        List<string> result = new List<string>();
        foreach (var clazz in m_listGroups)
        {
            if (!string.IsNullOrEmpty(clazz.m_sDepartment) && clazz.m_listFilters.Contains(filter.m_sName))
            {
                result.Add(clazz.m_sDepartment);
            }
        }
        return result.Distinct().ToList();
    }

    /// <summary>
    /// Each argument equal to "-" matches every group; any other value must match exactly. For
    /// example, ("2", "-", "-", "-") returns every group whose course is 2.
    /// </summary>
    public List<CGroup> GetGroups(string classCourse, string className, string classDepartment, string filter)
    {
        List<CGroup> result = new List<CGroup>();
        foreach (var grp in m_listGroups)
        {
            int tmpInt = 0;
            // The course string is parsed again on every iteration. A value that is neither "-"
            // nor an integer fails the parse, so it matches no group, including a group with
            // course 0.
            bool isNumeric = int.TryParse(classCourse, out tmpInt);

            bool isCourse = (classCourse == "-") || (isNumeric && (tmpInt == grp.m_iCourse));
            bool isClass = (className == "-") || (grp.m_sName == className);
            bool isDepartment = (classDepartment == "-") || (grp.m_sDepartment == classDepartment);
            bool isFilter = (filter == "-") || grp.m_listFilters.Contains(filter);
            if (isCourse && isClass && isDepartment && isFilter)
            {
                result.Add(grp);
            }
        }
        return result;
    }

    public bool GetIsEvenWeek()
    {
        DateTimeFormatInfo dtfi = DateTimeFormatInfo.CurrentInfo;
        DateTime dt = DateTime.Now;
        // The week number depends on the device culture's calendar, week rule and first day of
        // week. For example, week 14 gives true, and m_weekOffset turns it into false.
        bool result = (dtfi.Calendar.GetWeekOfYear(dt, dtfi.CalendarWeekRule, dtfi.FirstDayOfWeek) % 2 == 0);
        if (m_weekOffset)
        {
            return !result;
        }
        return result;
    }

    /// <summary>
    /// Same calculation as GetIsEvenWeek(), but the argument decides the inversion instead of
    /// m_weekOffset.
    /// </summary>
    public bool GetIsEvenWeek(bool offset)
    {
        DateTimeFormatInfo dtfi = DateTimeFormatInfo.CurrentInfo;
        DateTime dt = DateTime.Now;
        bool result = (dtfi.Calendar.GetWeekOfYear(dt, dtfi.CalendarWeekRule, dtfi.FirstDayOfWeek) % 2 == 0);
        if (offset)
        {
            return !result;
        }
        return result;
    }
}

[Serializable]
public class CLesson
{
    public string m_sSubject;
    public string m_sCabinet;
    public string m_sTeacher;
    public string m_sSheludeChanges;

    public CLesson()
    {

    }

    public CLesson(string subject, string cabinet, string teacher, string scheludeChanges)
    {
        m_sSubject = subject;
        m_sCabinet = cabinet;
        m_sTeacher = teacher;
        m_sSheludeChanges = scheludeChanges;
    }
}

[Serializable]
public class CLessonTime
{
    public string m_sTimeFrom;
    public string m_sTimeTo;

    public CLessonTime()
    {

    }

    public CLessonTime(string sFrom, string sTo)
    {
        m_sTimeFrom = sFrom;
        m_sTimeTo = sTo;
    }
}

[Serializable]
public class CSchelude
{
    public List<CLesson> m_listMondayLessons;
    public List<CLesson> m_listTuesdayLessons;
    public List<CLesson> m_listWednesdayLessons;
    public List<CLesson> m_listThursdayLessons;
    public List<CLesson> m_listFridayLessons;
    public List<CLesson> m_listSaturdayLessons;
    public List<CLesson> m_listMondayLessonsUneven;
    public List<CLesson> m_listTuesdayLessonsUneven;
    public List<CLesson> m_listWednesdayLessonsUneven;
    public List<CLesson> m_listThursdayLessonsUneven;
    public List<CLesson> m_listFridayLessonsUneven;
    public List<CLesson> m_listSaturdayLessonsUneven;

    /// <summary>
    /// Creates all twelve lists empty, so a new schedule can be read and filled without null
    /// checks.
    /// </summary>
    public CSchelude()
    {
        m_listMondayLessons = new List<CLesson>();
        m_listTuesdayLessons = new List<CLesson>();
        m_listWednesdayLessons = new List<CLesson>();
        m_listThursdayLessons = new List<CLesson>();
        m_listFridayLessons = new List<CLesson>();
        m_listSaturdayLessons = new List<CLesson>();
        m_listMondayLessonsUneven = new List<CLesson>();
        m_listTuesdayLessonsUneven = new List<CLesson>();
        m_listWednesdayLessonsUneven = new List<CLesson>();
        m_listThursdayLessonsUneven = new List<CLesson>();
        m_listFridayLessonsUneven = new List<CLesson>();
        m_listSaturdayLessonsUneven = new List<CLesson>();
    }
}
