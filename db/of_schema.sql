-- OF database: the ODIN indices of each exchange.
DROP SCHEMA IF EXISTS public CASCADE;
CREATE SCHEMA public;

CREATE TABLE odin_index (
    nexchangecode int NOT NULL, ntoken int NOT NULL, sindexname text NOT NULL, ncurrentindexvalue numeric NOT NULL,
    PRIMARY KEY (nexchangecode, ntoken));
