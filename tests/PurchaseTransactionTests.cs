using System.Collections.Generic;
using NCMB;
using UnityEngine;
using Xunit;

// DBpurchaseTransaction.AppendTransaction: the purchase record in the data store, and its network-error branch.
public class PurchaseTransactionTests : GameTest {
	static List<NCMBObject> Records(string userObjectId) {
		List<NCMBObject> found = null;
		NCMBQuery<NCMBObject> query = new NCMBQuery<NCMBObject>("purchaseTransaction");
		query.WhereEqualTo("userObjectId", userObjectId);
		query.FindAsync((objList, e) => found = objList);
		EngineHost.Step();
		return found;
	}

	[Fact]
	public void AppendTransactionSavesTheRecord() {
		(bool, bool) result = (false, true);
		DBpurchaseTransaction.AppendTransaction((ok, networkError) => result = (ok, networkError), "u1", 120.0, "chips_10000", 3, null);
		EngineHost.Step();

		Assert.Equal((true, false), result);
		NCMBObject record = Assert.Single(Records("u1"));
		Assert.Equal("chips_10000", record["itemID"]);
		Assert.Equal(3L, record["itemQty"]);
		Assert.Equal(120.0, record["itemPrice"]);
		Assert.Equal(Application.platform.ToString(), record["os"]);
		Assert.Equal(string.Empty, record["signature"]);
	}

	[Fact]
	public void AppendTransactionReportsANetworkError() {
		NCMBStore.networkDown = true;
		(bool, bool) result = (true, false);
		DBpurchaseTransaction.AppendTransaction((ok, networkError) => result = (ok, networkError), "u2", 120.0, "chips_10000", 1, "sig");
		EngineHost.Step();

		Assert.Equal((false, true), result);
		NCMBStore.networkDown = false;
		Assert.Empty(Records("u2"));
	}
}
