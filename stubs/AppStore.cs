// Stand-in for the app store that GameEngine buys coin packs from: it lists the products with their
// prices and answers every purchase unpaid. Only a test's own call to testPays makes it pay.
using System;
using System.Collections.Generic;

public class AppStore {
	protected static bool pays;
	protected static readonly string[] prices = { "$0.99", "$2.99", "$4.99" };
	protected static readonly int[] coins = { 1000, 5000, 12000 };

	public static void testPays(bool flag) {
		pays = flag;
	}

	/// <summary>Ready at once; ads stay on, since no remove-ads purchase is on record.</summary>
	public void init(Action<bool, List<string>> ready) {
		ready(true, new List<string>(prices));
	}

	/// <summary>Answers with the coins paid for, 0 when unpaid.</summary>
	public void buy(int product, Action<int> answer) {
		answer(pays ? coins[product] : 0);
	}
}
