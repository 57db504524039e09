/*
 * Builds the play field under root and wires each component's references by field name through
 * Set. It makes a camera, path points, three tables of two food bowls, three item positions, three
 * hidden interiors, the ghost and cat prefabs, the flyer and a dropping coin, and loads sprite
 * data into dataManager. The item manager is kept in a field, and other builders later look up
 * foodManager, room, interiorManager, clickAddChara, flyerAnime and Field by name, so this has to
 * run before the menu and flyer builders. Point places plain marker objects in world units, and
 * Spot adds renderer-backed spots inside an interior.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The room: camera, path points, a table of food bowls, item positions, interiors, the ghost and
/// cat prefabs, a coin with its coin_box floor, and the flyer.
/// </summary>
public partial class Scene
{
    /// <summary>
    /// Kept so that BuildMenu can give the store panel this same item manager.
    /// </summary>
    field_itemManager itemManager;

    void BuildField()
    {
        var field = Make("Field", root.transform);
        var data = Find<dataManager>("dataManager");
        data.charaSprite = Resources.Load<chara_spriteData>("chara/chara_spriteData");
        data.interiorCharaPlaySprite = Resources.Load<charaPlayInterirorScript>("chara/charaPlayInterirorScript");

        var camera = Make("MainCamera", field.transform, typeof(Camera), typeof(field_cameraDandP));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);

        // path points: the crossing line, then the exits (off screen)
        var posManager = Make("fieldPosManager", field.transform, typeof(fieldPosManager)).GetComponent<fieldPosManager>();
        // Each wrap name is also the fieldPosManager field it fills. Its points are named after
        // the wrap plus an index, e.g. forthPosWrap0 at (-6, -3) and forthPosWrap1 at (6, -3).
        string[] wraps = { "firstPosWrap", "secondPosWrap", "thirdPosWrap", "forthPosWrap" };
        Vector2[][] points = { new[] { new Vector2(0, -1) }, new[] { new Vector2(-1, 1) }, new[] { new Vector2(1, 1) }, new[] { new Vector2(-6, -3), new Vector2(6, -3) } };
        for (int i = 0; i < wraps.Length; i++)
        {
            var wrap = Make(wraps[i], posManager.transform);
            Set(posManager, wraps[i], wrap.transform);
            for (int j = 0; j < points[i].Length; j++) Point(wraps[i] + j, wrap, points[i][j]);
        }

        // food bowls: tables 1 to 3, two bowls each
        var foodManager = Make("foodManager", field.transform, typeof(field_setFood)).GetComponent<field_setFood>();
        var tables = new GameObject[3];
        for (int t = 0; t < tables.Length; t++)
        {
            tables[t] = Make("table" + (t + 1), foodManager.transform);
            // Tables sit at x = -1 + 2t on y = -2, so at -1, 1 and 3. Bowls are named one based,
            // from bowl1_1 to bowl3_2, and each has its own countion child.
            tables[t].transform.position = new Vector3(-1 + 2 * t, -2, 0);
            for (int b = 0; b < 2; b++)
            {
                var bowl = Make("bowl" + (t + 1) + "_" + (b + 1), tables[t].transform, typeof(field_food), typeof(SpriteRenderer), typeof(Animator));
                var food = bowl.GetComponent<field_food>();
                Set(food, "render", bowl.GetComponent<SpriteRenderer>());
                Set(food, "anim", bowl.GetComponent<Animator>());
                Set(food, "countion", Make("countion" + (t + 1) + "_" + (b + 1), bowl.transform));
            }
        }
        Set(foodManager, "tables", tables);
        Find<fieldSean>("fieldSean").SetFoodManager = foodManager;

        var room = Make("room", field.transform, typeof(SpriteRenderer), typeof(field_itemManagerFor2)).GetComponent<field_itemManagerFor2>();
        Set(room, "foodManager", foodManager);
        Set(room, "room", room.GetComponent<SpriteRenderer>());
        Set(room, "zoomAndMoveManager", camera.GetComponent<field_cameraDandP>());
        Set(room, "cameraBgColor", new[] { new Color(0.9f, 0.85f, 0.7f), new Color(0.7f, 0.8f, 0.9f) });

        // item positions, each with its play and waiting spots, its coin and its way out
        itemManager = Make("itemManager", field.transform, typeof(field_itemManager)).GetComponent<field_itemManager>();
        var exit = Point("exitLeft", field, new Vector2(-6, 0));
        var positions = new field_itemPosition[3];
        for (int i = 0; i < positions.Length; i++)
        {
            var pos = Make("itemPos" + i, itemManager.transform, typeof(field_itemPosition), typeof(SpriteRenderer));
            // Positions run x = -1.5, 0 and 1.5 at y = 1; the play spot sits on the position
            // itself and the wait spot half a unit below it.
            pos.transform.position = new Vector3(-1.5f + 1.5f * i, 1, 0);
            positions[i] = pos.GetComponent<field_itemPosition>();
            Set(positions[i], "itemManager", itemManager);
            Set(positions[i], "itemRender", pos.GetComponent<SpriteRenderer>());
            Set(positions[i], "enableMark", Make("itemPos" + i + "Mark", pos.transform));
            // The mark is made and then looked up by name to be switched off, so each position
            // starts with its mark inactive.
            Find<Transform>("itemPos" + i + "Mark").gameObject.SetActive(false);
            Set(positions[i], "playPos", Point("itemPos" + i + "Play", pos, pos.transform.position).transform);
            Set(positions[i], "waitPos", Point("itemPos" + i + "Wait", pos, pos.transform.position + new Vector3(0, -0.5f)).transform);
            var coin = Make("itemPos" + i + "Coin", pos.transform, typeof(field_itemPosCoin));
            coin.SetActive(false);
            Set(positions[i], "coin", coin.GetComponent<field_itemPosCoin>());
            // All three positions share the single exitLeft point as their finishing transit
            // point; exitRight is a separate point that goes to noPosition.
            positions[i].finishTransitPos = new[] { exit };
        }
        Set(itemManager, "positions", positions);
        Set(itemManager, "noPosition", new[] { Point("exitRight", field, new Vector2(6, 0)) });

        // interiors: hidden until placed; each spot plays a cat's flip-book
        var interiors = Make("interiorManager", field.transform, typeof(interiorManager)).GetComponent<interiorManager>();
        var spots = new interiorManager.interiorSpots[3];
        for (int i = 0; i < spots.Length; i++)
        {
            var interior = Make("interior" + i, interiors.transform);
            // Interiors sit at x = -2, 0 and 2 on y = 2.5 and start inactive; their spots are
            // children, so they are hidden along with them.
            interior.transform.position = new Vector3(-2 + 2 * i, 2.5f, 0);
            interior.SetActive(false);
            // Every side starts as an empty array rather than null. Only four spots are then
            // added: left and right on interior0, bottom on interior1, and left on interior2.
            spots[i] = new interiorManager.interiorSpots { interior = interior, left = new field_interior_position[0], right = new field_interior_position[0], bottom = new field_interior_position[0] };
        }
        spots[0].left = new[] { Spot("interior0Left", spots[0].interior) };
        spots[0].right = new[] { Spot("interior0Right", spots[0].interior) };
        spots[1].bottom = new[] { Spot("interior1Bottom", spots[1].interior) };
        spots[2].left = new[] { Spot("interior2Left", spots[2].interior) };
        Set(interiors, "interiors", spots);
        Set(itemManager, "interiorManager", interiors);

        // the ghost that carries cats to interiors: its Animator fires catchChara and endGoItemAnim
        var ghost = Make("ghost", prefabs.transform, typeof(field_interior_ghost), typeof(Animator));
        Set(ghost.GetComponent<field_interior_ghost>(), "render", Make("ghostBody", ghost.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        Set(ghost.GetComponent<field_interior_ghost>(), "charaRender", Make("ghostChara", ghost.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        Set(ghost.GetComponent<field_interior_ghost>(), "tfm", ghost.transform);
        Set(ghost.GetComponent<field_interior_ghost>(), "anim", ghost.GetComponent<Animator>());
        ghost.GetComponent<Animator>().AddEvent("showGhost", "catchChara", 0.5f);
        ghost.GetComponent<Animator>().AddEvent("hideGhost", "endGoItemAnim", 0.5f);
        Resources.RegisterPrefab("ghost/prefab/ghost", ghost);

        // cats come in from the right through clickAddChara
        var cat = Make("chara", prefabs.transform, typeof(chara), typeof(SpriteRenderer));
        // The cat prefab carries the chara tag. clickAddChara gets it as charaPrefab, together
        // with a spawn point at (6, -2) and a single transit point, entrance, at (2, -1).
        cat.tag = "chara";
        Set(cat.GetComponent<chara>(), "render", cat.GetComponent<SpriteRenderer>());
        var add = Make("clickAddChara", field.transform, typeof(clickAddChara)).GetComponent<clickAddChara>();
        Set(add, "itemManager", itemManager);
        Set(add, "charaPrefab", cat);
        Set(add, "spawnPos", Point("spawnPos", field, new Vector2(6, -2)).transform);
        Set(add, "goItemTransitPos", new[] { Point("entrance", field, new Vector2(2, -1)) });

        var flyer = Make("flyerAnime", field.transform, typeof(flyerAnime), typeof(Animator), typeof(SpriteRenderer));
        Set(flyer.GetComponent<flyerAnime>(), "anim", flyer.GetComponent<Animator>());
        Set(flyer.GetComponent<flyerAnime>(), "render", flyer.GetComponent<SpriteRenderer>());
        // flyerSprites is ordered free, then buy; endAnime sits at 2 in the startFlyer clip, and
        // the flyer starts inactive.
        Set(flyer.GetComponent<flyerAnime>(), "flyerSprites", Sprites("flyer_free", "flyer_buy"));
        flyer.GetComponent<Animator>().AddEvent("startFlyer", "endAnime", 2f);
        flyer.SetActive(false);

        // a coin that pops up and lands on the coin_box floor
        var coinBox = Make("coinBox", field.transform, typeof(BoxCollider2D));
        // The floor is a 10 by 1 box at y = -4 tagged coin_box; the coin gets a 0.5 by 0.5 box
        // plus a Rigidbody2D and starts inactive.
        coinBox.tag = "coin_box";
        coinBox.transform.position = new Vector3(0, -4, 0);
        coinBox.GetComponent<BoxCollider2D>().size = new Vector2(10, 1);
        var dropCoin = Make("coin", field.transform, typeof(field_coin), typeof(Rigidbody2D), typeof(BoxCollider2D));
        Set(dropCoin.GetComponent<field_coin>(), "rigid", dropCoin.GetComponent<Rigidbody2D>());
        Set(dropCoin.GetComponent<field_coin>(), "col", dropCoin.GetComponent<BoxCollider2D>());
        dropCoin.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        dropCoin.SetActive(false);
    }

    /// <summary>
    /// Sets the world position, not the local one, and the Vector2 becomes z = 0. So itemPos1Play
    /// lands at (0, 1, 0), on its parent, whatever the parent's own offset.
    /// </summary>
    static GameObject Point(string name, GameObject parent, Vector2 position)
    {
        var point = Make(name, parent.transform);
        point.transform.position = position;
        return point;
    }

    static field_interior_position Spot(string name, GameObject interior)
    {
        // The spot is parented to its interior and gets its own SpriteRenderer as its render
        // field.
        var spot = Make(name, interior.transform, typeof(field_interior_position), typeof(SpriteRenderer)).GetComponent<field_interior_position>();
        Set(spot, "render", spot.GetComponent<SpriteRenderer>());
        return spot;
    }
}
