// The data tables the inspector held (start/data/*.csv, in GameAttribute's table form: comma separated,
// "|" for a comma inside text, "{x}" in bonus names), put on the GameManager object as the editor's import did.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Tables
{
    static readonly Dictionary<string, string[]> cache = new Dictionary<string, string[]>();

    static string[] Lines(string file)
    {
        if (!cache.TryGetValue(file, out string[] lines))
            cache[file] = lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "data", file)).Where(l => l.Length > 0).ToArray();
        return lines;
    }

    /// <summary>The rows of a table, one object a line, columns matched to fields by the header's names.</summary>
    public static T[] Rows<T>(string file) where T : new()
    {
        string[] lines = Lines(file);
        string[] header = lines[0].Split(',');
        return lines.Skip(1).Select(line =>
        {
            string[] cells = line.Split(',');
            var row = new T();
            for (int i = 0; i < header.Length && i < cells.Length; i++)
            {
                FieldInfo f = typeof(T).GetField(header[i]);
                f.SetValue(row, f.FieldType == typeof(string) ? cells[i]
                    : Convert.ChangeType(cells[i].Length == 0 ? "0" : cells[i], f.FieldType, CultureInfo.InvariantCulture));
            }
            return row;
        }).ToArray();
    }

    /// <summary>The table components of the GameManager object, standard toppings before premium ones.</summary>
    public static void AddTo(GameObject gameManager)
    {
        gameManager.AddComponent<PizzaBonuses>().bonuses = Rows<PizzaBonuses.Bonus>("bonuses.csv");
        gameManager.AddComponent<PizzaToppingAttributes>().toppings = Rows<PizzaToppingAttributes.Topping>("toppings.csv");
        gameManager.AddComponent<PizzaToppingAttributesPremium>().toppings = Rows<PizzaToppingAttributes.Topping>("premium.csv");
        gameManager.AddComponent<PizzaToppingCategories>().categories = Rows<PizzaToppingCategories.Categories>("categories.csv");
        gameManager.AddComponent<PizzaToppingCombos>().combos = Rows<PizzaToppingCombos.Combos>("combos.csv");
        foreach (GameAttribute table in gameManager.GetComponents<GameAttribute>())
        {
            table.ReplaceAllCommas();
            table.AppendBonusAmounts();
        }
    }

    /// <summary>A pizza viewer's lists of toppings by kind (the table's toppingType: crusts, sauces, cheeses,
    /// meats and veggies drawn flat, questionables standing, extras as megas).</summary>
    public static void FillViewer(PizzaToppingViewer viewer)
    {
        var all = Toppings.Concat(Premium).ToArray();
        PizzaToppingViewer.Topping[] Kind(params int[] types) => all.Where(t => types.Contains(t.toppingType))
            .Select(t => new PizzaToppingViewer.Topping { name = t.toppingName, id = t.toppingID, layerOrder = t.toppingID % 10 }).ToArray();
        viewer.crusts = Kind(0);
        viewer.sauces = Kind(1);
        viewer.cheeses = Kind(2);
        viewer.twoDToppings = Kind(3, 4);
        viewer.threeDToppings = Kind(5);
        viewer.megas = Kind(6);
    }

    public static PizzaToppingAttributes.Topping[] Toppings => Rows<PizzaToppingAttributes.Topping>("toppings.csv");
    public static PizzaToppingAttributes.Topping[] Premium => Rows<PizzaToppingAttributes.Topping>("premium.csv");
}
