using System.Collections.Generic;
using UnityEngine;

/* 来客マスター */
public class PersonMaster
{
    /// <summary>
    /// Sets the animator, walk speed, behaviour steps and rest/lost habits by person type. The
    /// player loops its steps, so its list keeps a timed KEEP to pace the loop.
    /// </summary>
    public static void SetMaster(GamePerson person)
    {
        GameResource res = GameResource.Instance;
        int id = person.Id;

        if (IsMain(person.Type))
        {
            RuntimeAnimatorController anim = GetAnim(id, res.PersonMain1Anim, res.PersonMain2Anim, res.PersonMain3Anim,
                                                         res.PersonMain4Anim, res.PersonMain5Anim, res.PersonMain6Anim);
            // Id 2 is the doctor, who tours the displays and leaves.
            if (id == 2)
            {
                person.SetMaster(anim, 1.0f, new List<PersonPattern>() { PersonPattern.WALK_DISPLAY }, false, false);
            }
            else
            {
                person.SetMaster(anim, 1.0f, new List<PersonPattern>()
                {
                    PersonPattern.WALK_RELAY, PersonPattern.KEEP, PersonPattern.STROLL, PersonPattern.KEEP,
                }, false, false);
            }
            return;
        }

        switch (person.Type)
        {
            case PersonType.ADULT:
                person.SetMaster(GetAnim(id, res.PersonAdult1Anim, res.PersonAdult2Anim, res.PersonAdult3Anim, res.PersonAdult4Anim,
                                             res.PersonAdult5Anim, res.PersonAdult6Anim, res.PersonAdult7Anim, res.PersonAdult8Anim,
                                             res.PersonAdult9Anim, res.PersonAdult10Anim, res.PersonAdult11Anim, res.PersonAdult12Anim,
                                             res.PersonAdult13Anim, res.PersonAdult14Anim),
                                 1.0f, new List<PersonPattern>() { PersonPattern.WALK_DISPLAY, PersonPattern.KEEP, PersonPattern.STROLL },
                                 false, false);
                break;

            // Children run between displays and may get lost on the way.
            case PersonType.CHILD:
                person.SetMaster(GetAnim(id, res.PersonChild1Anim, res.PersonChild2Anim, res.PersonChild3Anim, res.PersonChild4Anim,
                                             res.PersonChild5Anim, res.PersonChild6Anim, res.PersonChild7Anim, res.PersonChild8Anim),
                                 1.2f, new List<PersonPattern>() { PersonPattern.RUN_DISPLAY, PersonPattern.RUN_RELAY, PersonPattern.STROLL },
                                 false, true);
                break;

            // The elderly walk slowly and rest on the way.
            case PersonType.OLD:
                person.SetMaster(GetAnim(id, res.PersonOld1Anim, res.PersonOld2Anim, res.PersonOld3Anim,
                                             res.PersonOld4Anim, res.PersonOld5Anim, res.PersonOld6Anim),
                                 0.7f, new List<PersonPattern>() { PersonPattern.WALK_DISPLAY, PersonPattern.KEEP },
                                 true, false);
                break;

            case PersonType.DOG:
                person.SetMaster(GetAnim(id, res.AnimalDog1Anim, res.AnimalDog2Anim),
                                 1.3f, new List<PersonPattern>() { PersonPattern.WALK_DISPLAY, PersonPattern.KEEP }, false, false);
                break;

            case PersonType.CAT:
                person.SetMaster(GetAnim(id, res.AnimalCat1Anim, res.AnimalCat2Anim, res.AnimalCat3Anim),
                                 1.0f, new List<PersonPattern>() { PersonPattern.WALK_DISPLAY, PersonPattern.KEEP }, false, false);
                break;

            default:
                Debug.LogErrorFormat("PersonMaster: SetMaster ({0})に対応していません。", person.Type);
                person.SetMaster(res.PersonAdult1Anim, 1.0f, new List<PersonPattern>() { PersonPattern.WALK_DISPLAY }, false, false);
                break;
        }
    }

    /// <summary>
    /// Every person type and id answers PersonSex.M, the one sex value the game has.
    /// </summary>
    public static PersonSex GetSex(PersonType type, int id)
    {
        return PersonSex.M;
    }

    /// <summary>
    /// Extra interest in percent that this visitor adds at a display, by fossil and by group; the
    /// group table always has FossilGroup.NONE, the value for everything else. A group only shows
    /// once its fossil is complete, so group tastes apply to complete fossils.
    /// </summary>
    public static void GetChargePercentDic(GamePerson person, out Dictionary<FossilId, int> chargePerDic, out Dictionary<FossilGroup, int> groupPerDic)
    {
        chargePerDic = new Dictionary<FossilId, int>();
        groupPerDic = new Dictionary<FossilGroup, int>();
        groupPerDic.Add(FossilGroup.NONE, 0);

        switch (person.Type)
        {
            case PersonType.ADULT:
                groupPerDic.Add(FossilGroup.THEROPODA, 10);
                groupPerDic.Add(FossilGroup.SAUROPODOMORPHA, 10);
                break;
            case PersonType.CHILD:
                groupPerDic.Add(FossilGroup.THEROPODA, 20);
                groupPerDic.Add(FossilGroup.PTEROSAURIA, 10);
                break;
            case PersonType.OLD:
                groupPerDic.Add(FossilGroup.ORNITHOPODA, 10);
                groupPerDic.Add(FossilGroup.MARINE_LIFE, 10);
                break;
        }
    }

    /// <summary>
    /// Chance in percent to go on to the display of each rank (best first); the list length caps
    /// the displays visited. The doctor visits every updated display, up to six.
    /// </summary>
    public static List<int> GetDispPerList(GamePerson person)
    {
        if (IsMain(person.Type))
        {
            return new List<int>() { 100, 100, 100, 100, 100, 100 };
        }

        switch (person.Type)
        {
            case PersonType.ADULT: return new List<int>() { 100, 80, 60, 40, 20 };
            case PersonType.CHILD: return new List<int>() { 100, 70, 40 };
            case PersonType.OLD: return new List<int>() { 100, 60, 30 };
        }

        // Animals look at one display.
        return new List<int>() { 100 };
    }

    /// <summary>
    /// The player and the doctor use the main characters' animators.
    /// </summary>
    protected static bool IsMain(PersonType type)
    {
        return type == PersonType.PLAYER || type == PersonType.MAIN;
    }

    /// <summary>
    /// Picks by 1-based id; ids outside the list take the first.
    /// </summary>
    protected static RuntimeAnimatorController GetAnim(int id, params RuntimeAnimatorController[] anims)
    {
        if (id < 1 || anims.Length < id) { return anims[0]; }
        return anims[id - 1];
    }
}
