-- Net positions, read through the OM connection. segment_id is the mapped segment id; values are in rupees.
CREATE TABLE IF NOT EXISTS net_position (
    user_id text NOT NULL,
    group_id text NOT NULL,
    position text NOT NULL,
    product_type text NOT NULL,
    segment_id integer NOT NULL,
    token text NOT NULL,
    instrument text,
    symbol text,
    series text,
    expiry_date text,
    strike_price text,
    option_type text,
    buy_qty bigint,
    buy_value numeric,
    buy_avg numeric,
    sell_qty bigint,
    sell_value numeric,
    sell_avg numeric,
    net_qty bigint,
    net_price numeric,
    net_value numeric,
    regular_lot numeric,
    price_num numeric,
    price_den numeric,
    gen_num numeric,
    gen_den numeric,
    decimal_locator integer
);

-- Last traded prices, read through the OF connection, in the feed's units (1/decimal_locator rupees).
CREATE TABLE IF NOT EXISTS last_traded_price (
    segment_id integer NOT NULL,
    token text NOT NULL,
    ltp bigint NOT NULL,
    PRIMARY KEY (segment_id, token)
);
